/*
 * Narrows trader-wide slippage tracking to one security. Orders and Trades filter the trader's
 * collections by it, and OnNewOrders registers only orders for that security, so other trades are
 * skipped for lack of an entry.
 */
namespace Ecng.Trading.Algo.Slippage
{
	using System.Collections.Generic;
	using System.Linq;

	using Ecng.Trading.BusinessEntities;

	public class SecuritySlippageManager : TraderSlippageManager
	{
		private Security _security;

		public SecuritySlippageManager(Security security) : base(security.Trader)
		{
			Security = security;
		}

		public override IEnumerable<Order> Orders
		{
			get { return Trader.Orders.Filter(Security); }
		}

		public override IEnumerable<MyTrade> Trades
		{
			get { return Trader.MyTrades.Filter(Security); }
		}

		public Security Security
		{
			get { return _security; }
			private set { _security = value; }
		}

		protected override void OnNewOrders(IEnumerable<Order> orders)
		{
			base.OnNewOrders(orders.Where(o => o.Security == Security));
		}
	}
}
