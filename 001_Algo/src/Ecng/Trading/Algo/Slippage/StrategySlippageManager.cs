/*
 * Tracks slippage for one strategy. The constructor subscribes to the strategy's new-order and
 * new-trade events, Orders and Trades expose the strategy's own collections for Init, and disposal
 * unsubscribes.
 */
namespace Ecng.Trading.Algo.Slippage
{
	using System;
	using System.Collections.Generic;

	using Ecng.Trading.Algo.Strategies;
	using Ecng.Trading.BusinessEntities;

	public class StrategySlippageManager : BaseSlippageManager
	{
		private Strategy _strategy;

		public StrategySlippageManager(Strategy strategy)
		{
			if (strategy == null)
				throw new ArgumentNullException("strategy");

			Strategy = strategy;

			Strategy.NewOrder += OnNewOrder;
			Strategy.NewMyTrades += OnNewMyTrades;
		}

		public override IEnumerable<Order> Orders
		{
			get { return Strategy.Orders; }
		}

		public override IEnumerable<MyTrade> Trades
		{
			get { return Strategy.MyTrades; }
		}

		public Strategy Strategy
		{
			get { return _strategy; }
			private set { _strategy = value; }
		}

		protected override void DisposeManaged()
		{
			// Unsubscribing keeps the strategy from holding this manager and calling it after
			// disposal.
			Strategy.NewMyTrades -= OnNewMyTrades;
			Strategy.NewOrder -= OnNewOrder;

			base.DisposeManaged();
		}
	}
}
