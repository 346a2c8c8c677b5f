namespace StockSharp.Algo.Positions
{
	using System.Collections.Generic;
	using System.Linq;

	using Ecng.Collections;

	using StockSharp.BusinessEntities;

	/// <summary>
	/// The simple manager for calculation of positions.
	/// </summary>
	public class RawPositionManager : BasePositionManager
	{
		private readonly SynchronizedList<MyTrade> _trades = new SynchronizedList<MyTrade>();

		/// <summary>
		/// Initializes a new instance of the <see cref="RawPositionManager"/>.
		/// </summary>
		public RawPositionManager()
		{
		}

		/// <summary>
		/// All registered orders and own trades.
		/// </summary>
		public override IEnumerable<MyTrade> Trades
		{
			// Returns a copy so callers can enumerate while other threads add trades.
			get { return _trades.SyncGet(c => c.ToArray()); }
		}

		/// <summary>
		/// Add new trade.
		/// </summary>
		/// <param name="trades">My trade.</param>
		public void AddNewTrades(IEnumerable<MyTrade> trades)
		{
			// Trades are stored before processing so Trades already includes them when
			// PositionChanged fires.
			_trades.AddRange(trades);
			ProcessNewMyTrades(trades);
		}
	}
}
