namespace StockSharp.Algo.Positions
{
	using System;
	using System.Collections.Generic;

	using StockSharp.BusinessEntities;

	/// <summary>
	/// The position calculation manager by instrument.
	/// </summary>
	public class SecurityPositionManager : TraderPositionManager
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SecurityPositionManager"/>.
		/// </summary>
		/// <param name="security">Instrument.</param>
		public SecurityPositionManager(Security security)
			: base(security.Trader)
		{
			// The base constructor reads security.Trader first, so a null security fails there
			// before this check.
			if (security == null)
				throw new ArgumentNullException(nameof(security));

			Security = security;
		}

		/// <summary>
		/// All registered orders and own trades.
		/// </summary>
		public override IEnumerable<MyTrade> Trades
		{
			get { return Trader.MyTrades.Filter(Security); }
		}

		/// <summary>
		/// Instrument.
		/// </summary>
		public Security Security { get; }

		/// <summary>
		/// Process new trades.
		/// </summary>
		/// <param name="trades">All the new trades.</param>
		protected override void ProcessNewMyTrades(IEnumerable<MyTrade> trades)
		{
			// Trades of other instruments are filtered out before adding to the position.
			base.ProcessNewMyTrades(trades.Filter(Security));
		}
	}
}
