namespace Ecng.Trading.Algo.Testing
{
	#region Using Directives

	using System;
	using System.Threading;

	using Ecng.Collections;
	using Ecng.Common;

	using Ecng.Trading.Algo.Strategies;

	#endregion
	
	/// <summary>
	/// Менеджер стратегий, реализующий сдвиг времени.
	/// </summary>
	public class TimeShiftStrategyManager : StrategyManager
	{
		private readonly ITimeShiftTrader _trader;
		private DateTime _curTime;
		private readonly DateTime _fromTime;
		private readonly DateTime _toTime;
		private Action _IterationFinished;
		private TimeSpan _timeStep;
		private long _passedIterationCount;

		/// <summary>
		/// Создать <see cref="TimeShiftStrategyManager"/>.
		/// </summary>
		/// <param name="trader">Интерфейс сдвига времени.</param>
		/// <param name="from">Начало временного периода.</param>
		/// <param name="to">Окончание временного периода.</param>
		public TimeShiftStrategyManager(ITimeShiftTrader trader, DateTime from, DateTime to)
			: base(trader)
		{
			if (from > to)
				throw new ArgumentOutOfRangeException("from | to", "Значение from превышает to.");

			_trader = trader;
			TimeStep = TimeSpan.FromSeconds(1);
			Interval = TimeSpan.Zero;

			_curTime = from;
			_fromTime = from;
			_toTime = to;
			// The trader starts at the period start, matching the clock.
			_trader.Reset(from);
		}

		/// <summary>
		/// Шаг времени.
		/// </summary>
		public TimeSpan TimeStep
		{
			get { return _timeStep; }
			set { _timeStep = value; }
		}

		/// <summary>
		/// Общее количество итераций.
		/// </summary>
		public long TotalIterationCount
		{
			// Integer division: a 10-second span with a 3-second step gives 3, so a trailing
			// partial step is not counted. A zero TimeStep makes this throw DivideByZeroException.
			get { return (_toTime - _fromTime).Ticks/TimeStep.Ticks; }
		}

		/// <summary>
		/// Количество пройденых итераций.
		/// </summary>
		public long PassedIterationCount
		{
			get { return _passedIterationCount; }
		}

		private void SetPassedIterationCount(long value)
		{
			_passedIterationCount = value;
		}

		/// <summary>
		/// Количество оставшихся итераций.
		/// </summary>
		public long ElapsedIterationCount
		{
			get { return TotalIterationCount - PassedIterationCount; }
		}

		/// <summary>
		/// Событие самого конца итерации. Вызывается сразу после обработки всех стратегий на текущем шаге времени.
		/// </summary>
		public event Action IterationFinished
		{
			add { _IterationFinished += value; }
			remove { _IterationFinished -= value; }
		}

		/// <summary>
		/// Непосредственно метод, зауск обработки стратегий, в котором и реализован сдвиг (перемота) времени.
		/// </summary>
		/// <param name="strategies">Стратегии, которые должны быть обработаны.</param>
		protected override void OnProcess(SynchronizedList<Strategy> strategies)
		{
			// The time loop runs on its own thread so the caller returns at once; strategies are
			// passed as the thread argument.
			var workTask = new Thread(WorkProcess);
			workTask.Name = Name + " WorkTask";
			workTask.Start(strategies);
		}

		private void WorkProcess(object s)
		{
			var strategies = (SynchronizedList<Strategy>)s;

			while (State != StrategyManagerStates.Stopped)
			{
				// While suspended, state is polled every three seconds and the clock does not
				// move.
				if (State == StrategyManagerStates.Suspended)
				{
					ThreadHelper.Sleep(TimeSpan.FromSeconds(3));
					continue;
				}

				// The trader is moved to the step time before any strategy runs, so strategies see
				// that moment.
				_trader.Goto(_curTime);

				// стратегии, включая встроенные
				strategies.SyncDo(list =>
				{
					foreach (var strategy in list)
					{
						if (strategy.ProcessState != StrategyProcessStates.Stopped)
						{
							// проверяем по внутреннему времени тестера
							if (strategy.IsTime(_curTime))
								strategy.DoTime(_curTime);
						}
					}
				});

				// переходим на следующую временную деталь
				_curTime += TimeStep;

				// обновляем счетчик пройденных итераций
				SetPassedIterationCount(PassedIterationCount + 1);

				// вызываем событие окончания данной итерации
				_IterationFinished.SafeInvoke();

				// проверяем не закончен ли прогон временных деталей
				if (_curTime >= _toTime)
				{
					Stop();
					// The loop condition sees Stopped and ends the worker thread without sleeping
					// for Interval.
					continue;
				}

				// задержка между итерациями
				ThreadHelper.Sleep(Interval);
			}
		}
	}
}
