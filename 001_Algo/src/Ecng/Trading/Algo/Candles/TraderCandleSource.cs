namespace Ecng.Trading.Algo.Candles
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Ecng.Collections;
	using Ecng.Common;
	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// Where candles take their trades from.
	/// </summary>
	public interface ICandleSource
	{
		/// <summary>Raised before the batch joins <see cref="Trades"/>.</summary>
		event Action<IEnumerable<Trade>> NewTrades;

		IEnumerable<Trade> Trades { get; }

		IEnumerable<Trade> GetTrades(Candle candle);

		void AddTrade(Candle candle, Trade trade);
	}

	/// <summary>
	/// The trades of a trader as a candle source.
	/// </summary>
	public class TraderCandleSource : Disposable, ICandleSource
	{
		private readonly SynchronizedList<Trade> _trades = new SynchronizedList<Trade>();
		private readonly SynchronizedDictionary<Candle, List<Trade>> _candleTrades = new SynchronizedDictionary<Candle, List<Trade>>();

		public TraderCandleSource(ITrader trader)
		{
			if (trader == null)
				throw new ArgumentNullException("trader");

			Trader = trader;
			Trader.NewTrades += OnNewTrades;
		}

		public ITrader Trader { get; private set; }

		public event Action<IEnumerable<Trade>> NewTrades;

		public IEnumerable<Trade> Trades
		{
			get { return _trades.ToArray(); }
		}

		public IEnumerable<Trade> GetTrades(Candle candle)
		{
			return _candleTrades.SyncGet(d => d.TryGetValue(candle)?.ToArray() ?? new Trade[0]);
		}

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

		protected override void DisposeManaged()
		{
			Trader.NewTrades -= OnNewTrades;
			base.DisposeManaged();
		}
	}

	/// <summary>
	/// The trades of a trader as a candle source that can be shared by several managers.
	/// </summary>
	public class ParallelTraderCandleSource : TraderCandleSource
	{
		public ParallelTraderCandleSource(ITrader trader)
			: base(trader)
		{
		}
	}
}
