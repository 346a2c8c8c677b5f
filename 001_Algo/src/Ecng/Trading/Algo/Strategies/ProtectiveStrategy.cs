/*
 * Abstract base for a strategy that places an order opposite to one of its own trades, sized to
 * that trade's volume. CreateOrder builds this protective order, marks it as a market order when
 * IsMarket is set, and when UseMarketQuoting is set adds a MarketQuotingStrategy child that keeps
 * moving it. Before any order exists, CanRegister allows registration and GetNewPrice reads the
 * quotes for the protective side directly, because the base versions need an existing order.
 */
using System;
using System.Linq;
using Ecng.Common;
using Ecng.Trading.BusinessEntities;

namespace Ecng.Trading.Algo.Strategies
{
	/// <summary>
	/// Защитная стратегия.
	/// </summary>
	public abstract class ProtectiveStrategy : QuotingStrategy
	{
		private Unit _protectiveDelta;
		private Unit _priceExchange;
		private Unit _priceDelta;
		private bool _isMarket;
		private bool _useMarketQuoting;

		protected ProtectiveStrategy(MyTrade trade, Unit protectiveDelta)
		{
			if (trade == null)
				throw new ArgumentNullException("trade");

			// The trade fixes both the protection's direction (through its order) and its volume.
			Trade = trade;
			ProtectiveDelta = protectiveDelta;
		}

		public MyTrade Trade { get; private set; }

		/// <summary>
		/// Относительная защитная цена (защита до цены цели)
		/// </summary>
		public Unit ProtectiveDelta
		{
			get { return _protectiveDelta; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");

				_protectiveDelta = value;
			}
		}

		public bool IsMarket
		{
			get { return _isMarket; }
			set { _isMarket = value; }
		}

		public bool UseMarketQuoting
		{
			get { return _useMarketQuoting; }
			set { _useMarketQuoting = value; }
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

		/// <summary>
		/// Направление защитной заявки.
		/// </summary>
		public OrderDirections ProtectionDirection
		{
			// The direction is the opposite of the trade's order, so a buy trade is protected by a
			// sell.
			get { return Trade.Order.Direction.Invert(); }
		}

		protected override Order CreateOrder()
		{
			var order = CreateProtectionOrder();

			AddLog(StrategyErrorStates.None, "Защитный ордер {0}@{1}.", order.Price, order.Volume);

			// PriceExchange and PriceDelta must be set before this point, because the child's
			// constructors reject null.
			if (UseMarketQuoting)
				ChildStrategies.Add(CreateQuoting(order));

			return order;
		}

		protected virtual Order CreateProtectionOrder()
		{
			var order = CreateOrder(ProtectionDirection, GetNewPrice(), GetNewVolume());

			if (IsMarket)
				order.Type = OrderTypes.Market;

			return order;
		}

		protected override bool CanRegister()
		{
			// With no order yet, registration is allowed; the base version would throw here.
			if (Order == null)
				return true;

			return base.CanRegister();
		}

		protected override double GetNewPrice()
		{
			if (Order == null)
			{
				var filteredQuotes = Security.GetFilteredQuotes(ProtectionDirection, null);

				// Before an order exists, a buy protection takes the highest buy-side quote and a
				// sell the lowest sell-side quote, matching the base rule used once the order
				// exists.
				return ProtectionDirection == OrderDirections.Buy
					       ? filteredQuotes.Max(q => q.Price)
					       : filteredQuotes.Min(q => q.Price);
			}
			else
				return base.GetNewPrice();
		}

		protected override int GetNewVolume()
		{
			// The volume is the whole trade's volume, so the protection covers it in full.
			return Trade.Trade.Volume;
		}

		protected virtual double GetTradePrice()
		{
			return Trade.Trade.Price;
		}

		protected virtual QuotingStrategy CreateQuoting(Order order)
		{
			return new MarketQuotingStrategy(order, PriceExchange, PriceDelta);
		}
	}
}
