namespace Ecng.Trading.Algo.Candles
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Ecng.Collections;
	using Ecng.Common;
	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// Источник сделок для свечей.
	/// </summary>
	public interface ICandleSource
	{
		/// <summary>
		/// Вызывается до того, как сделки попадут в <see cref="Trades"/>.
		/// </summary>
		event Action<IEnumerable<Trade>> NewTrades;

		/// <summary>
		/// Все полученные сделки.
		/// </summary>
		IEnumerable<Trade> Trades { get; }

		/// <summary>
		/// Получить сделки свечи.
		/// </summary>
		IEnumerable<Trade> GetTrades(Candle candle);

		/// <summary>
		/// Добавить сделку в свечу.
		/// </summary>
		void AddTrade(Candle candle, Trade trade);
	}

	/// <summary>
	/// Сделки шлюза как источник для свечей.
	/// </summary>
	public class TraderCandleSource : Disposable, ICandleSource
	{
		private readonly SynchronizedList<Trade> _trades = new SynchronizedList<Trade>();
		private readonly SynchronizedDictionary<Candle, List<Trade>> _candleTrades = new SynchronizedDictionary<Candle, List<Trade>>();

		/// <summary>
		/// Создать <see cref="TraderCandleSource"/>.
		/// </summary>
		/// <param name="trader">Шлюз, сделки которого служат источником.</param>
		public TraderCandleSource(ITrader trader)
		{
			if (trader == null)
				throw new ArgumentNullException("trader");

			Trader = trader;
			Trader.NewTrades += OnNewTrades;
		}

		/// <summary>
		/// Шлюз, сделки которого служат источником.
		/// </summary>
		public ITrader Trader { get; private set; }

		/// <summary>
		/// Событие новых сделок шлюза; вызывается до того, как сделки попадут в <see cref="Trades"/>.
		/// </summary>
		public event Action<IEnumerable<Trade>> NewTrades;

		/// <summary>
		/// Все полученные сделки.
		/// </summary>
		public IEnumerable<Trade> Trades
		{
			get { return _trades.ToArray(); }
		}

		/// <summary>
		/// Получить сделки свечи; пустой список, если у свечи их нет.
		/// </summary>
		public IEnumerable<Trade> GetTrades(Candle candle)
		{
			return _candleTrades.SyncGet(d => d.TryGetValue(candle)?.ToArray() ?? new Trade[0]);
		}

		/// <summary>
		/// Добавить сделку в свечу.
		/// </summary>
		public void AddTrade(Candle candle, Trade trade)
		{
			_candleTrades.SyncDo(d => d.SafeAdd(candle).Add(trade));
		}

		private void OnNewTrades(IEnumerable<Trade> trades)
		{
			var batch = trades.ToArray();
			NewTrades.SafeInvoke(batch);
			_trades.AddRange(batch);
		}

		/// <summary>
		/// Отписаться от событий шлюза.
		/// </summary>
		protected override void DisposeManaged()
		{
			Trader.NewTrades -= OnNewTrades;
			base.DisposeManaged();
		}
	}

	/// <summary>
	/// Сделки шлюза как источник для свечей, который могут делить несколько менеджеров.
	/// </summary>
	public class ParallelTraderCandleSource : TraderCandleSource
	{
		/// <summary>
		/// Создать <see cref="ParallelTraderCandleSource"/>.
		/// </summary>
		/// <param name="trader">Шлюз, сделки которого служат источником.</param>
		public ParallelTraderCandleSource(ITrader trader)
			: base(trader)
		{
		}
	}
}
