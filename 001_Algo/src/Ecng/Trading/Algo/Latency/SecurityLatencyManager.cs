/*
 * Narrows trader latency tracking to one security. Orders returns only the trader's orders for it,
 * and changed orders for other securities are dropped before the base total is updated.
 */
namespace Ecng.Trading.Algo.Latency
{
	using System.Collections.Generic;
	using System.Linq;
	using Ecng.Trading.BusinessEntities;

	public class SecurityLatencyManager : TraderLatencyManager
	{
		public SecurityLatencyManager(Security security)
			: base(security.Trader)
		{
			Security = security;
		}

		public override IEnumerable<Order> Orders
		{
			get { return Trader.Orders.Filter(Security); }
		}

		public Security Security { get; private set; }

		protected override void OnOrdersChanged(IEnumerable<Order> orders)
		{
			base.OnOrdersChanged(orders.Where(o => o.Security == Security));
		}
	}
}
