namespace Ecng.Trading.Algo.PnL
{
	using System;
	using System.Collections.Generic;

	using Ecng.Trading.Algo.Positions;
	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// Класс позволяющий определять текущую прибыль-убыток по <see cref="ITrader.MyTrades"/>. 
	/// </summary>
	public class TraderPnLManager : BasePnLManager
	{
		private readonly TraderPositionManager _positionManager;

		/// <summary>
		/// Создать <see cref="TraderPnLManager"/>.
		/// </summary>
		/// <param name="trader">Трейдер, для которого считается PnL.</param>
		public TraderPnLManager(ITrader trader)
		{
			if (trader == null)
				throw new ArgumentNullException("trader");

			Trader = trader;
			// The handler is subscribed in the constructor; existing trades are only counted once
			// Init is called.
			Trader.NewMyTrades += OnNewMyTrades;

			_positionManager = new TraderPositionManager(trader);
		}

		/// <summary>
		/// Позиции.
		/// </summary>
		public override IPositionManager PositionManager
		{
			get { return _positionManager; }
		}

		/// <summary>
		/// Все сделки.
		/// </summary>
		public override IEnumerable<MyTrade> Trades
		{
			// Init replays this full trade history.
			get { return Trader.MyTrades; }
		}

		/// <summary>
		/// Трейдер.
		/// </summary>
		public ITrader Trader { get; private set; }

		/// <summary>
		/// Отписать события.
		/// </summary>
		protected override void DisposeManaged()
		{
			// Removing the handler stops updates and drops the trader's reference to this manager.
			Trader.NewMyTrades -= OnNewMyTrades;
			base.DisposeManaged();
		}
	}
}
