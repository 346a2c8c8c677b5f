/*
 * Quoting strategy that moves its order only when the best price drifts outside a tolerance band
 * around the order price.
 */
using System;

using Ecng.Common;
using Ecng.Trading.BusinessEntities;

namespace Ecng.Trading.Algo.Strategies
{
	public class BestByPriceQuotingStrategy : QuotingStrategy
	{
		private Unit _priceExchange;

		public BestByPriceQuotingStrategy(Order order, Unit priceExchange)
			: base(order)
		{
			PriceExchange = priceExchange;
		}

		public Unit PriceExchange
		{
			get { return _priceExchange; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");

				_priceExchange = value;
			}
		}

		protected override bool CanReRegister(double bestPrice)
		{
			// The order is re-registered when its price lies outside [best − exchange, best +
			// exchange]; with best 100, a band of 2 and order 97, 98 > 97 gives true.
			return (double)((Unit)bestPrice - PriceExchange) > Order.Price || (double)((Unit)bestPrice + PriceExchange) < Order.Price;
		}
	}
}
