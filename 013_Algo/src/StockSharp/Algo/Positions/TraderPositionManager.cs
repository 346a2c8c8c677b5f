namespace StockSharp.Algo.Positions
{
	using System;
	using System.Collections.Generic;

	using StockSharp.BusinessEntities;

	/// <summary>
	/// The position calculation manager by the trade system.
	/// </summary>
	public class TraderPositionManager : BasePositionManager
	{
		private ITrader _trader;

		/// <summary>
		/// Initializes a new instance of the <see cref="TraderPositionManager"/>.
		/// </summary>
		/// <param name="trader">The trade system.</param>
		public TraderPositionManager(ITrader trader)
		{
			if (trader == null)
				throw new ArgumentNullException(nameof(trader));

			Trader = trader;
			// Only trades are followed; the handler stays attached until disposal.
			Trader.NewMyTrades += ProcessNewMyTrades;
		}

		/// <summary>
		/// All registered orders and own trades.
		/// </summary>
		public override IEnumerable<MyTrade> Trades
		{
			get { return Trader.MyTrades; }
		}

		/// <summary>
		/// The trade system.
		/// </summary>
		public ITrader Trader
		{
			get { return _trader; }
			private set { _trader = value; }
		}

		/// <summary>
		/// When tha manager is disposing, the event Disposed is called.
		/// </summary>
		protected override void DisposeManaged()
		{
			Trader.NewMyTrades -= ProcessNewMyTrades;
			base.DisposeManaged();
		}
	}
}
