/*
 * Price-based quoting strategy whose target price comes from the market in one of three ways
 * chosen by PriceType, which starts as Following. PriceDelta shifts the price toward the other
 * side in two of the modes. The re-registration rule is inherited from the price-band strategy.
 */
using System;
using System.Linq;
using Ecng.Common;
using Ecng.Trading.BusinessEntities;

namespace Ecng.Trading.Algo.Strategies
{
	public class MarketQuotingStrategy : BestByPriceQuotingStrategy
	{
		private Unit _priceDelta;
		private MarketPriceTypes _priceType;

		public MarketQuotingStrategy(Order order, Unit priceExchange, Unit priceDelta)
			: base(order, priceExchange)
		{
			PriceType = MarketPriceTypes.Following;
			PriceDelta = priceDelta;
		}

		public MarketPriceTypes PriceType
		{
			get { return _priceType; }
			set { _priceType = value; }
		}

		public Unit PriceDelta
		{
			get { return _priceDelta; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");

				_priceDelta = value;
			}
		}

		protected override double GetNewPrice()
		{
			Unit newPrice;

			switch (PriceType)
			{
				case MarketPriceTypes.Opposite:
					// Opposite mode reads quotes on the other side of the book: a buy goes to the
					// lowest of them plus the delta, and a sell to the highest minus the delta.
					var quotes = Security.GetFilteredQuotes(Order.Direction.Invert(), Order);

					newPrice = Order.Direction == OrderDirections.Buy
					           	? (Unit)quotes.Min(q => q.Price) + PriceDelta
					           	: ((Unit)quotes.Max(q => q.Price) - PriceDelta);
					break;
				case MarketPriceTypes.Following:
					// Following mode takes the best own-side price from the base class and pushes
					// it further toward the other side by the delta.
					newPrice = (Unit)base.GetNewPrice();

					if (Order.Direction == OrderDirections.Buy)
						newPrice += PriceDelta;
					else
						newPrice -= PriceDelta;

					break;
				case MarketPriceTypes.Middle:
					// Middle mode uses the depth's middle price, and PriceDelta is not applied.
					newPrice = (Unit)Trader.GetMarketDepth(Security).GetMarketPrice(Order.Direction, null, MarketPriceTypes.Middle);
					break;
				default:
					// Any other enum value throws.
					throw new ArgumentOutOfRangeException();
			}

			return (double)newPrice;
		}
	}
}
