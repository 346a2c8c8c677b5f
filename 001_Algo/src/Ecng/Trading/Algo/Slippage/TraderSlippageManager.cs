/*
 * Tracks slippage over everything a trader connector reports. The constructor subscribes to the
 * connector's new-order and new-trade events, each batch of orders is registered one by one
 * through OnNewOrder, and disposal unsubscribes before base cleanup.
 */
namespace Ecng.Trading.Algo.Slippage
{
	using System;
	using System.Collections.Generic;

	using Ecng.Collections;

	using Ecng.Trading.BusinessEntities;

	public class TraderSlippageManager : BaseSlippageManager
	{
		private ITrader _trader;

		public TraderSlippageManager(ITrader trader)
		{
			if (trader == null)
				throw new ArgumentNullException("trader");

			Trader = trader;

			trader.NewOrders += OnNewOrders;
			trader.NewMyTrades += OnNewMyTrades;
		}

		public ITrader Trader
		{
			get { return _trader; }
			private set { _trader = value; }
		}

		public override IEnumerable<Order> Orders
		{
			get { return Trader.Orders; }
		}

		public override IEnumerable<MyTrade> Trades
		{
			get { return Trader.MyTrades; }
		}

		/// <summary>
		/// It is virtual so subclasses can filter a batch before it is registered.
		/// </summary>
		protected virtual void OnNewOrders(IEnumerable<Order> orders)
		{
			if (orders == null)
				throw new ArgumentNullException("orders");

			orders.ForEach(OnNewOrder);
		}

		protected override void DisposeManaged()
		{
			Trader.NewMyTrades -= OnNewMyTrades;
			Trader.NewOrders -= OnNewOrders;

			base.DisposeManaged();
		}
	}
}
