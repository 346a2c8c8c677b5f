/*
 * Narrows trader-wide slippage tracking to one portfolio. Orders and Trades filter the trader's
 * collections by portfolio, and OnNewOrders passes on only that portfolio's orders, so trades of
 * other orders find no entry and are skipped.
 */
namespace Ecng.Trading.Algo.Slippage
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Ecng.Trading.BusinessEntities;

	public class PortfolioSlippageManager : TraderSlippageManager
	{
		private Portfolio _portfolio;

		public PortfolioSlippageManager(Portfolio portfolio) : base(portfolio.Trader)
		{
			if (portfolio == null)
				throw new ArgumentNullException("portfolio");

			Portfolio = portfolio;
		}

		public override IEnumerable<Order> Orders
		{
			get { return Trader.Orders.Filter(Portfolio); }
		}

		public override IEnumerable<MyTrade> Trades
		{
			get { return Trader.MyTrades.Filter(Portfolio); }
		}

		public Portfolio Portfolio
		{
			get { return _portfolio; }
			private set { _portfolio = value; }
		}

		protected override void OnNewOrders(IEnumerable<Order> orders)
		{
			base.OnNewOrders(orders.Where(o => o.Portfolio == Portfolio));
		}
	}
}
