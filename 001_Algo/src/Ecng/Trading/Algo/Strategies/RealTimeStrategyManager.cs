using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ecng.Collections;
using Ecng.Common;

using Ecng.Trading.BusinessEntities;

namespace Ecng.Trading.Algo.Strategies
{
	/// <summary>
	/// Теоретический менеджер стратегий для торговли в реальном времени.
	/// </summary>
	public class RealTimeStrategyManager : StrategyManager
	{
		private int _maxThreadCount;

		/// <summary>
		/// Создать <see cref="RealTimeStrategyManager"/>. Количество потоков для стратегий зависит от количества ядер центрального процессора. Одно ядро - два потока.
		/// </summary>
		/// <param name="trader">Шлюз к торговой системе.</param>
		public RealTimeStrategyManager(ITrader trader)
			: this(trader, Math.Min(Environment.ProcessorCount * 2, 20))
		{
			Interval = TimeSpan.FromSeconds(1);
		}

		private readonly SynchronizedPairSet<Thread, Strategy> _selectedStrategies = new SynchronizedPairSet<Thread, Strategy>();

		/// <summary>
		/// Создать <see cref="RealTimeStrategyManager"/>.
		/// </summary>
		/// <param name="trader">Шлюз к торговой системе.</param>
		/// <param name="maxThreadCount">Максимальное количество потоков для стратегий. Каждая стратегия работает на своей нити. Поэтому резонно максимальное количество стратегий здесь выставлять равное количеству ядер центрального процессора.</param>
		public RealTimeStrategyManager(ITrader trader, int maxThreadCount)
			: base(trader)
		{
			if (trader == null)
				throw new ArgumentNullException("trader");

			// Accepts 1 to 20 threads; the default constructor passes twice the processor count, at most 20.
			if (maxThreadCount < 1 || maxThreadCount > 20)
				throw new ArgumentOutOfRangeException("maxThreadCount");

			MaxThreadCount = maxThreadCount;

			// Worker threads start here, before the caller gets the instance.
			Start();
		}

		/// <summary>
		/// Максимальное количество потоков для стратегий.
		/// </summary>
		public int MaxThreadCount
		{
			get { return _maxThreadCount; }
			private set { _maxThreadCount = value; }
		}

		/// <summary>
		/// Начать обработку стратегий.
		/// </summary>
		/// <param name="strategies">Внутренние стратегии, включенные в менеджер.</param>
		protected override void OnProcess(SynchronizedList<Strategy> strategies)
		{
			for (var i = 0; i < MaxThreadCount; i++)
			{
				Thread thread;
				(thread = new Thread(ExecuteStrategyThread) { IsBackground = true, Name = "StrategyThread" + i }).Start(new RefPair<Thread, SynchronizedList<Strategy>>(thread, strategies));
			}
		}

		/// <summary>
		/// Обработать изменение списка стратегий.
		/// </summary>
		internal override void OnStrategiesChanged()
		{
			// The pause between rounds follows the shortest strategy interval, e.g. strategies at
			// 5 s and 2 s give 2 s; with no strategies it falls back to 1 s.
			Interval = Strategies.Count() <= 0
				? TimeSpan.FromSeconds(1)
				: Strategies.Min(s => s.Interval);
		}

		private void ExecuteStrategyThread(object state)
		{
			var pair = (RefPair<Thread, SynchronizedList<Strategy>>)state;
			var thread = pair.First;
			var strategies = pair.Second;

			// стратегия перебирается в одном потоке, чтобы не перезаписывалось состояние при работе с Position, Trades, PnL
			var enumerator = ((IEnumerable<Strategy>)new CircularBuffer<Strategy>(new ModifiedEnumerable<Strategy>(strategies))).GetEnumerator();

			while (State != StrategyManagerStates.Stopped)
			{
				if (Trader.IsConnected && State != StrategyManagerStates.Suspended)
				{
					// находим свободную стратегию на момент работы
					var strategy = strategies.SyncGet(list =>
					{
						if (list.Count == 0)
							return null;

						Strategy firstStrategy = null;
						
						while (enumerator.MoveNext())
						{
							var tempStrategy = enumerator.Current;

							if (tempStrategy == null)
								throw new InvalidOperationException();

							// The first strategy seen marks one full lap; meeting it again means
							// every strategy was checked this round and none was free.
							if (firstStrategy == null)
								firstStrategy = tempStrategy;
							else if (firstStrategy == tempStrategy)
								break;

							if (tempStrategy.ProcessState == StrategyProcessStates.Stopped)
								continue;

							// Claiming happens under the pair set's lock, so a strategy already
							// held by another thread is skipped and two threads never process the
							// same strategy at once.
							if (tempStrategy.ShouldProcess(Trader.MarketTime) && _selectedStrategies.SyncGet(selected =>
							{
								if (!selected.ContainsValue(tempStrategy))
								{
									selected.Add(thread, tempStrategy);
									return true;
								}
								return false;
							}))
							{
								return tempStrategy;
							}
						}
						return null;
					});

					// если нашли, то работаем со стратегией
					if (strategy != null)
					{
						strategy.Process(Trader.MarketTime);

						// удаляем из работающся
						_selectedStrategies.Remove(thread);
					}
				}

				// стратегии работают не постоянно, поэтому освободим ЦПУ
				ThreadHelper.Sleep(Interval);
			}
		}
	}
}
