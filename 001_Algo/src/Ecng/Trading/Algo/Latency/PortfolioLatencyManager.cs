/*
 * Narrows trader latency tracking to one portfolio. Orders returns only the trader's orders for
 * that portfolio, and changed orders from other portfolios are dropped before the base total is
 * updated.
 */
namespace Ecng.Trading.Algo.Latency
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Ecng.Trading.BusinessEntities;

	public class PortfolioLatencyManager : TraderLatencyManager
	{
		public PortfolioLatencyManager(Portfolio portfolio)
			: base(portfolio.Trader)
		{
			if (portfolio == null)
				throw new ArgumentNullException("portfolio");

			Portfolio = portfolio;
		}

		public override IEnumerable<Order> Orders
		{
			get { return Trader.Orders.Filter(Portfolio); }
		}

		public Portfolio Portfolio { get; private set; }

		protected override void OnOrdersChanged(IEnumerable<Order> orders)
		{
			base.OnOrdersChanged(orders.Where(o => o.Portfolio == Portfolio));
		}
	}
}
