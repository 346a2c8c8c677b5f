namespace StockSharp.Algo.PnL
{
	using System;
	using System.Collections.Generic;

	using StockSharp.BusinessEntities;

	/// <summary>
	/// The profitability control manager, considering all instruments in the trade system.
	/// </summary>
	public class TraderPnLManager : BasketSecurityPnLManager
	{
		private readonly ITrader _trader;

		/// <summary>
		/// Initializes a new instance of the <see cref="TraderPnLManager"/>.
		/// </summary>
		/// <param name="trader">The trade system.</param>
		public TraderPnLManager(ITrader trader)
		{
			if (trader == null)
				throw new ArgumentNullException(nameof(trader));

			_trader = trader;
			_trader.NewMyTrades += OnNewMyTrades;
			// Both handlers stay attached until disposal; the instance must be disposed to release
			// the connection's reference to it.
			_trader.SecuritiesChanged += OnSecuritiesChanged;
		}

		/// <summary>
		/// History of trade system own trades.
		/// </summary>
		public override IEnumerable<MyTrade> Trades
		{
			get { return _trader.MyTrades; }
		}

		private void OnSecuritiesChanged(IEnumerable<Security> securities)
		{
			// Market time of the connection drives the interval throttle in the base class.
			OnSecuritiesChanged(_trader.MarketTime, securities);
		}

		/// <summary>
		/// When tha manager is disposing, the event Disposed is called.
		/// </summary>
		protected override void DisposeManaged()
		{
			_trader.SecuritiesChanged -= OnSecuritiesChanged;
			_trader.NewMyTrades -= OnNewMyTrades;
			base.DisposeManaged();
		}
	}
}
