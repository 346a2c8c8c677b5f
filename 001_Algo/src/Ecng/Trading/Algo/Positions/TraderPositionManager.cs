namespace Ecng.Trading.Algo.Positions
{
	using System;
	using System.Collections.Generic;

	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// Класс позволяющий определять текущую позицию по <see cref="ITrader.MyTrades"/>. 
	/// </summary>
	public class TraderPositionManager : BasePositionManager
	{
		/// <summary>
		/// Все сделки трейдера.
		/// </summary>
		public override IEnumerable<MyTrade> Trades
		{
			// Init replays this full trade history into the position.
			get { return Trader.MyTrades; }
		}

		/// <summary>
		/// Трейдер.
		/// </summary>
		public ITrader Trader { get; private set; }

		/// <summary>
		/// Создать <see cref="TraderPositionManager"/>.
		/// </summary>
		/// <param name="trader">Трейдер, для которого считается позиция.</param>
		public TraderPositionManager(ITrader trader)
		{
			if (trader == null)
				throw new ArgumentNullException("trader");

			Trader = trader;
			// Subscribed in the constructor; the existing history is added only by Init.
			Trader.NewMyTrades += OnNewMyTrades;
		}

		/// <summary>
		/// Отписать события.
		/// </summary>
		protected override void DisposeManaged()
		{
			// Unsubscribing drops the trader's reference to this manager.
			Trader.NewMyTrades -= OnNewMyTrades;
			base.DisposeManaged();
		}
	}
}
