using System;
using System.Collections.Generic;
using System.Linq;

using Ecng.Common;
using Ecng.Collections;

namespace StockSharp.Algo.Strategies
{
	using StockSharp.Algo.Candles;
	using StockSharp.BusinessEntities;
	using StockSharp.Algo.Logging;

	/// <summary>
	/// Provides helper methods for operations with strategy rules.
	/// </summary>
	public static partial class StrategyRuleConditionHelper
	{
		#region Registered

		/// <summary>
		/// To form a rule for the registration event for the order.
		/// </summary>
		/// <param name="order">The order to be tracked.</param>
		/// <returns>Rule to registration the order.</returns>
		public static StrategyRule<Order> Registered(this Order order)
		{
			if (order == null)
				throw new ArgumentNullException("order");

			return new RegisteredOrderStrategyRule(order);
		}

		#endregion

		#region Activated

		/// <summary>
		/// To form a rule for the stop order generation event.
		/// </summary>
		/// <param name="stopOrder">The stop order to be tracked.</param>
		/// <returns>Rule to stop order generation.</returns>
		public static StrategyRule<Order> Activated(this Order stopOrder)
		{
			if (stopOrder == null)
				throw new ArgumentNullException("stopOrder");

			// The stop order counts as generated once it has a derived order. The check runs on
			// each stop-order change reported by the trader.
			return new AnonymousOrderStrategyRule(stopOrder, stop => stop.DerivedOrder != null)
			{
				Name = "Stop Order generation event " + stopOrder.TransactionId
			};
		}

		#endregion

		#region FilledPartially

		/// <summary>
		/// To form a rule for the event of partial execution of the order.
		/// </summary>
		/// <param name="order">The order to be tracked.</param>
		/// <returns>Rule to partial execution of the order.</returns>
		public static StrategyRule<Order> FilledPartially(this Order order)
		{
			if (order == null)
				throw new ArgumentNullException("order");

			return new AnonymousOrderStrategyRule(order, o => o.IsFilledPartially())
			{
				Name = "Incomplete order execution event " + order.TransactionId
			};
		}

		#endregion

		#region Failed

		/// <summary>
		/// To form a rule for the error event during the registration of the order.
		/// </summary>
		/// <param name="order">The order to be tracked.</param>
		/// <returns>Rule to error during registration.</returns>
		public static StrategyRule<OrderFail> Failed(this Order order)
		{
			if (order == null)
				throw new ArgumentNullException("order");

			return new FailedOrderStrategyRule(order);
		}

		#endregion

		#region Canceled

		/// <summary>
		/// To form a rule for the event of order cancellation.
		/// </summary>
		/// <param name="order">The order to be tracked.</param>
		/// <returns>Rule for the event of order cancellation.</returns>
		public static StrategyRule<Order> Canceled(this Order order)
		{
			if (order == null)
				throw new ArgumentNullException("order");

			return new AnonymousOrderStrategyRule(order, o => o.IsCanceled())
			{
				Name = "Order cancelation Event " + order.TransactionId
			};
		}
		#endregion

		#region Matched

		/// <summary>
		/// To form a rule for the event of the full execution of the order.
		/// </summary>
		/// <param name="order">The order to be tracked.</param>
		/// <returns>Rule to full execution of the order.</returns>
		public static StrategyRule<Order> Matched(this Order order)
		{
			if (order == null)
				throw new ArgumentNullException("order");

			return new AnonymousOrderStrategyRule(order, o => o.IsMatched())
			{
				Name = "Execution order event " + order.TransactionId
			};
		}

		#endregion

        #region Changed

        /// <summary>
        /// To form a rule for the order changes event.
        /// </summary>
        /// <param name="order">The order to be tracked.</param>
        /// <returns>Rule to order changes.</returns>
        public static StrategyRule<Order> Changed(this Order order)
        {
            return new AnonymousOrderStrategyRule(order);
        }

		#endregion

		#region NewTrades

		/// <summary>
		/// To form a rule for the event of occurrence of new own trades by order.
		/// </summary>
		/// <param name="order">The order to be tracked.</param>
		/// <returns>Rule to occurrence of new own trades by order.</returns>
		public static StrategyRule<IEnumerable<MyTrade>> NewTrades(this Order order)
		{
			if (order == null)
				throw new ArgumentNullException("order");

			return new NewOrderTradesStrategyRule(order);
		}

		#endregion

		#region MoneyLessAbsolute

		/// <summary>
		/// To form a rule for the event of falling of portfolio current balance to an absolute value.
		/// </summary>
		/// <param name="portfolio">The portfolio to be tracked.</param>
		/// <param name="money">Portfolio balance with which rule will be created.</param>
		/// <returns>Rule to falling the portfolio current balance.</returns>
		public static StrategyRule<Portfolio> MoneyLessAbsolute(this Portfolio portfolio, decimal money)
		{
			if (portfolio == null)
				throw new ArgumentNullException("portfolio");

			return new PortfolioStrategyRule(portfolio, p => p.CurrentValue < money) { Name = "{0} Money < {1}".Put(portfolio, money) };
		}

		#endregion

		#region MoneyMoreAbsolute

		/// <summary>
		/// To form a rule for the event of increasing of portfolio current balance to an absolute value.
		/// </summary>
		/// <param name="portfolio">The portfolio to be tracked.</param>
		/// <param name="money">Portfolio balance with which rule will be created.</param>
		/// <returns>Rule to increasing the portfolio current balance.</returns>
		public static StrategyRule<Portfolio> MoneyMoreAbsolute(this Portfolio portfolio, decimal money)
		{
			if (portfolio == null)
				throw new ArgumentNullException("portfolio");

			return new PortfolioStrategyRule(portfolio, p => p.CurrentValue > money) { Name = "{0} Money > {1}".Put(portfolio, money) };
		}

		#endregion

		#region MoneyLess

		/// <summary>
		/// To form a rule for the event of falling of portfolio current balance in relative value.
		/// </summary>
		/// <param name="portfolio">The portfolio to be tracked.</param>
		/// <param name="money">Portfolio balance with which rule will be created.</param>
		/// <returns>Rule to falling the portfolio current balance.</returns>
		public static StrategyRule<Portfolio> MoneyLess(this Portfolio portfolio, Unit money)
		{
			if (portfolio == null)
				throw new ArgumentNullException("portfolio");

			// The relative money rules capture the balance at creation as the baseline. Example:
			// balance 1000 and money 100 fire once the balance falls below 900, measured as 1000 −
			// current > 100.
			var last = portfolio.CurrentValue;

			return new PortfolioStrategyRule(portfolio, p => last - p.CurrentValue > money) { Name = "{0} Money < {1}".Put(portfolio, money) };
		}

		#endregion

		#region MoneyMore

		/// <summary>
		/// To form a rule for the event of increasing of portfolio current balance in relative value.
		/// </summary>
		/// <param name="portfolio">The portfolio to be tracked.</param>
		/// <param name="money">Portfolio balance with which rule will be created.</param>
		/// <returns>Rule to increasing the portfolio current balance.</returns>
		public static StrategyRule<Portfolio> MoneyMore(this Portfolio portfolio, Unit money)
		{
			if (portfolio == null)
				throw new ArgumentNullException("portfolio");

			// Example: baseline 1000 and money 100 fire once the balance exceeds 1100.
			var last = portfolio.CurrentValue;
			return new PortfolioStrategyRule(portfolio, pt => pt.CurrentValue - last > money) { Name = "{0} Money > {1}".Put(portfolio, money) };
		}

		#endregion

		#region LessAbsolute

		/// <summary>
		/// To form a rule for the event of falling of position to an absolute value.
		/// </summary>
		/// <param name="position">The position to be tracked.</param>
		/// <param name="value">Position with which rule will be created.</param>
		/// <returns>Rule to falling the current position.</returns>
		public static StrategyRule<Position> LessAbsolute(this Position position, decimal value)
		{
			if (position == null)
				throw new ArgumentNullException("position");

			return new PositionRule(position, p => p.CurrentValue < value) { Name = "{0} Position < {1}".Put(position, value) };
		}

		#endregion

		#region MoreAbsolute

		/// <summary>
		/// To form a rule for the event of increasing of position to an absolute value.
		/// </summary>
		/// <param name="position">The position to be tracked.</param>
		/// <param name="value">Position with which rule will be created.</param>
		/// <returns>Rule to increasing the current position.</returns>
		public static StrategyRule<Position> MoreAbsolute(this Position position, decimal value)
		{
			if (position == null)
				throw new ArgumentNullException("position");

			return new PositionRule(position, p => p.CurrentValue > value) { Name = "{0} Position > {1}".Put(position, value) };
		}

		#endregion

		#region Less

		/// <summary>
		/// To form a rule for the event of falling of position in relative value.
		/// </summary>
		/// <param name="position">The position to be tracked.</param>
		/// <param name="value">Position with which rule will be created.</param>
		/// <returns>Rule to falling the current position.</returns>
		public static StrategyRule<Position> Less(this Position position, Unit value)
		{
			if (position == null)
				throw new ArgumentNullException("position");

			// The position value at creation is the baseline. Example: position 10 and value 3
			// fire once the position drops below 7.
			var last = position.CurrentValue;
			return new PositionRule(position, p => last - p.CurrentValue > value) { Name = "{0} Position < {1}".Put(position, value) };
		}

		#endregion

		#region More

		/// <summary>
		/// To form a rule for the event of increasing of position in relative value.
		/// </summary>
		/// <param name="position">The position to be tracked.</param>
		/// <param name="value">New value of the position.</param>
		/// <returns>Rule to increasing the current position.</returns>
		public static StrategyRule<Position> More(this Position position, Unit value)
		{
			if (position == null)
				throw new ArgumentNullException("position");

			// Example: baseline 10 and value 3 fire once the position exceeds 13.
			var last = position.CurrentValue;
			return new PositionRule(position, pt => pt.CurrentValue - last > value) { Name = "{0} Position > {1}".Put(position, value) };
		}

		#endregion

		#region Changed

		/// <summary>
		/// To form a rule for the event of change of security.
		/// </summary>
		/// <param name="security">The security to be tracked.</param>
		/// <returns>Rule to change of security.</returns>
        public static StrategyRule<Security> Changed(this Security security)
        {
            return new SecurityStrategyRule(security);
        }

		#endregion

		#region SecurityNewTrades

		/// <summary>
		/// To form a rule for the event of new security trades occurrence.
		/// </summary>
		/// <param name="security">The security to be tracked.</param>
		/// <returns>Rule to new security trades occurrence.</returns>
		public static StrategyRule<IEnumerable<Trade>> SecurityNewTrades(this Security security)
		{
			return new NewSecurityTradesStrategyRule(security);
		}

		#endregion

		#region MarketDepthChanged

		/// <summary>
		/// To form a rule for the event of change of order book.
		/// </summary>
		/// <param name="security">The security to be tracked.</param>
		/// <returns>Rule to change of order book.</returns>
		public static StrategyRule<MarketDepth> MarketDepthChanged(this Security security)
		{
			return new MarketDepthStrategyRule(security);
		}

		/// <summary>
		/// To form a rule for the event of change of order book of <see cref="BasketSecurity"/>.
		/// </summary>
		/// <param name="security">The security to be tracked.</param>
		/// <returns>Rule to change of order book.</returns>
		public static StrategyRule<IEnumerable<MarketDepth>> MarketDepthChanged(this BasketSecurity security)
		{
			return new BasketMarketDepthStrategyRule(security);
		}

		#endregion

		#region BestBidPriceMoreAbsolute

		/// <summary>
		/// To form a rule for the bid price rising above its current value by the given offset.
		/// </summary>
		/// <param name="security">The security to be tracked.</param>
		/// <param name="price">The price with which rule will be created.</param>
		/// <returns>Rule to higher bid price.</returns>
		public static StrategyRule<Security> BestBidPriceMore(this Security security, Unit price)
		{
			return new SecurityStrategyRule(security, CreatePriceMoreCondition(price, () => security.BestBid, false));
		}

		/// <summary>
		/// To form a rule for more bid price higher than an absolute value.
		/// </summary>
		/// <param name="security">The security to be tracked.</param>
		/// <param name="price">The price with which rule will be created.</param>
		/// <returns>Rule to higher bid price than an absolute value.</returns>
		public static StrategyRule<Security> BestBidPriceMoreAbsolute(this Security security, decimal price)
		{
			return new SecurityStrategyRule(security, CreatePriceMoreCondition(price, () => security.BestBid, false));
		}

		#endregion

		#region BestBidPriceLessAbsolute

		/// <summary>
		/// To form a rule for the bid price falling below its current value by the given offset.
		/// </summary>
		/// <param name="security">The security to be tracked.</param>
		/// <param name="price">The price with which rule will be created.</param>
		/// <returns>Rule to lesser bid price.</returns>
		public static StrategyRule<Security> BestBidPriceLess(this Security security, Unit price)
		{
			return new SecurityStrategyRule(security, CreatePriceMoreCondition(price, () => security.BestBid, true));
		}

		/// <summary>
		/// To form a rule for more bid price lower than an absolute value.
		/// </summary>
		/// <param name="security">The security to be tracked.</param>
		/// <param name="price">The price with which rule will be created.</param>
		/// <returns>Rule to lesser bid price than an absolute value.</returns>
		public static StrategyRule<Security> BestBidPriceLessAbsolute(this Security security, decimal price)
		{
			return new SecurityStrategyRule(security, CreatePriceMoreCondition(price, () => security.BestBid, true));
		}

		#endregion

		#region BestAskPriceMoreAbsolute

		/// <summary>
		/// To form a rule for the ask price rising above its current value by the given offset.
		/// </summary>
		/// <param name="security">The security to be tracked.</param>
		/// <param name="price">The price with which rule will be created.</param>
		/// <returns>Rule to higher ask price.</returns>
		public static StrategyRule<Security> BestAskPriceMore(this Security security, Unit price)
		{
			return new SecurityStrategyRule(security, CreatePriceMoreCondition(price, () => security.BestAsk, false));
		}

		/// <summary>
		/// To form a rule for more ask price higher than an absolute value.
		/// </summary>
		/// <param name="security">The security to be tracked.</param>
		/// <param name="price">The price with which rule will be created.</param>
		/// <returns>Rule to higher ask price than an absolute value.</returns>
		public static StrategyRule<Security> BestAskPriceMoreAbsolute(this Security security, decimal price)
		{
			return new SecurityStrategyRule(security, CreatePriceMoreCondition(price, () => security.BestAsk, false));
		}

		#endregion

		#region BestAskPriceLessAbsolute

		/// <summary>
		/// To form a rule for the ask price falling below its current value by the given offset.
		/// </summary>
		/// <param name="security">The security to be tracked.</param>
		/// <param name="price">The price with which rule will be created.</param>
		/// <returns>Rule to lesser ask price.</returns>
		public static StrategyRule<Security> BestAskPriceLess(this Security security, Unit price)
		{
			return new SecurityStrategyRule(security, CreatePriceMoreCondition(price, () => security.BestAsk, true));
		}

		/// <summary>
		/// To form a rule for more ask price lower than an absolute value.
		/// </summary>
		/// <param name="security">The security to be tracked.</param>
		/// <param name="price">The price with which rule will be created.</param>
		/// <returns>Rule to lesser ask price than an absolute value.</returns>
		public static StrategyRule<Security> BestAskPriceLessAbsolute(this Security security, decimal price)
		{
			return new SecurityStrategyRule(security, CreatePriceMoreCondition(price, () => security.BestAsk, true));
		}

		#endregion

		#region LastTradePriceMore

		/// <summary>
		/// To form a rule for last price rising above its current value by the given offset.
		/// </summary>
		/// <param name="security">The security to be tracked.</param>
		/// <param name="price">The price with which rule will be created.</param>
		/// <returns>Rule to higher last price.</returns>
		public static StrategyRule<Trade> LastTradePriceMore(this Security security, Unit price)
		{
			return new SecurityTradeStrategyRule(security, CreateLastTradeMoreCondition(security, price, false));
		}

		#endregion

		#region LastTradePriceLess

		/// <summary>
		/// To form a rule for last price falling below its current value by the given offset.
		/// </summary>
		/// <param name="security">The security to be tracked.</param>
		/// <param name="price">The price with which rule will be created.</param>
		/// <returns>Rule to lesser last price.</returns>
		public static StrategyRule<Trade> LastTradePriceLess(this Security security, Unit price)
		{
			return new SecurityTradeStrategyRule(security, CreateLastTradeMoreCondition(security, price, true));
		}

		#endregion

		#region LastTradePriceMoreAbsolute

		/// <summary>
		/// To form a rule for last price higher than an absolute value.
		/// </summary>
		/// <param name="security">The security to be tracked.</param>
		/// <param name="price">The price with which rule will be created.</param>
		/// <returns>Rule to higher last price than an absolute value.</returns>
		public static StrategyRule<Trade> LastTradePriceMoreAbsolute(this Security security, decimal price)
		{
			return new SecurityTradeStrategyRule(security, CreateLastTradeMoreCondition(security, price, false));
		}

		#endregion

		#region LastTradePriceLessAbsolute

		/// <summary>
		/// To form a rule for last price lower than an absolute value.
		/// </summary>
		/// <param name="security">The security to be tracked.</param>
		/// <param name="price">The price with which rule will be created.</param>
		/// <returns>Rule to lesser last price than an absolute value.</returns>
		public static StrategyRule<Trade> LastTradePriceLessAbsolute(this Security security, decimal price)
		{
			return new SecurityTradeStrategyRule(security, CreateLastTradeMoreCondition(security, price, true));
		}

		#endregion

		#region Create Lambdas

		private static Func<Security, bool> CreatePriceMoreCondition(Unit price, Func<Quote> getQuote, bool isLess)
		{
			if (price == null)
				throw new ArgumentNullException("price");
			
			if (getQuote == null)
				throw new ArgumentNullException("getQuote");

			// A zero or negative offset is rejected, so a relative rule always needs a strictly
			// positive distance from the starting price.
			if (price.Value == 0)
				throw new ArgumentException("value", "price");

			if (price.Value < 0)
				throw new ArgumentException("n", "price");

			// The current quote is read once to fix the threshold. With no quote at creation, the
			// rule cannot be built and an exception is thrown.
			var current = getQuote();

			if (current == null)
				throw new ArgumentException("n", "getQuote");

			if (isLess)
			{
				// The threshold is fixed at creation from the quote at that moment and does not
				// follow later quotes. Example: bid 100 and offset 5 give a rule that fires when
				// the bid drops below 95. The subtraction uses Unit arithmetic, so the offset's
				// unit type decides how it applies.
				var p = (decimal)(current.Price - price);
				return security =>
				{
					// The quote is re-read on every check. While the book side is empty, the
					// condition is false and the rule does not fire.
					var quote = getQuote();
					return quote != null && quote.Price < p;
				};
			}
			else
			{
				// Example: ask 100 with offset 5 fires once the ask rises above 105.
				var p = (decimal)(current.Price + price);
				return security =>
				{
					var quote = getQuote();
					return quote != null && quote.Price > p;
				};
			}
		}

		private static Func<Security, bool> CreatePriceMoreCondition(decimal price, Func<Quote> getQuote, bool isLess)
		{
			// The absolute variant also rejects zero and negatives, so an absolute price level
			// must be positive.
			if (price == 0)
				throw new ArgumentException("value", "price");

			if (price < 0)
				throw new ArgumentException("n", "price");

			if (getQuote == null)
				throw new ArgumentNullException("getQuote");

			if (isLess)
				return security =>
				{
					var quote = getQuote();
					// The comparison is against the fixed absolute price. A missing quote never
					// satisfies it.
					return quote != null && quote.Price < price;
				};
			else
				return security =>
				{
					var quote = getQuote();
					return quote != null && quote.Price > price;
				};
		}

		private static Func<Trade, bool> CreateLastTradeMoreCondition(Security security, Unit price, bool isLess)
		{
			if (security == null)
				throw new ArgumentNullException("security");

			if (price == null)
				throw new ArgumentNullException("price");

			if (price.Value == 0)
				throw new ArgumentException("value", "price");

			if (price.Value < 0)
				throw new ArgumentException("price", "price");

			// The security needs a last trade to supply the starting price for the offset. The
			// absolute overload performs the same check even though it does not use that price.
			if (security.LastTrade == null)
				throw new ArgumentException("this", "security");

			Func<Trade, decimal> getPrice = t => t.Price;

			if (isLess)
			{
				// Baseline is the security's last trade price at creation. Example: last 50 and
				// offset 2 fire on the first qualifying trade below 48.
				var p = (decimal)(getPrice(security.LastTrade) - price);
				return t => getPrice(t) < p;
			}
			else
			{
				var p = (decimal)(getPrice(security.LastTrade) + price);
				return t => getPrice(t) > p;
			}
		}

		private static Func<Trade, bool> CreateLastTradeMoreCondition(Security security, decimal price, bool isLess)
		{
			if (security == null)
				throw new ArgumentNullException("security");

			if (price == 0)
				throw new ArgumentException("value", "price");

			if (price < 0)
				throw new ArgumentException("price", "price");

			if (security.LastTrade == null)
				throw new ArgumentException("this", "security");

			Func<Trade, decimal> getPrice = t => t.Price;

			// The price is compared strictly, so a trade exactly at the given level does not fire.
			if (isLess)
				return t => getPrice(t) < price;
			else
				return t => getPrice(t) > price;	
		}

		#endregion

		#region Changed

		/// <summary>
		/// To form a rule for the depth changed event.
		/// </summary>
		/// <param name="depth">The order book to be tracked.</param>
		/// <returns>Rule to the depth changed.</returns>
		public static StrategyRule<MarketDepth> Changed(this MarketDepth depth)
		{
			return new AnonymousMarketDepthStrategyRule(depth);
		}

		#endregion

		#region SpreadMore

		/// <summary>
		/// To form a rule for the event of spread in order book withdrawal out of the bounds.
		/// </summary>
		/// <param name="depth">The order book to be tracked.</param>
		/// <param name="price">The price with which rule will be created.</param>
		/// <returns>Rule to spread in order book goes out of the bounds.</returns>
		public static StrategyRule<MarketDepth> SpreadMore(this MarketDepth depth, Unit price)
		{
			// The spread at creation is the baseline, and the Unit offset is added to it. Example:
			// spread 0.2 and offset 0.1 fire once the spread exceeds 0.3.
			var value = depth.SpreadPrice;
			return new AnonymousMarketDepthStrategyRule(depth, d => d.SpreadPrice > value + price) { Name = "{0} Spread > {1}".Put(depth.Security, price) };
		}

		#endregion

		#region SpreadLess

		/// <summary>
		/// To form a rule for the event of spread in order book falling within bounds.
		/// </summary>
		/// <param name="depth">The order book to be tracked.</param>
		/// <param name="price">The price with which rule will be created.</param>
		/// <returns>Rule to spread falling in order book within bounds.</returns>
		public static StrategyRule<MarketDepth> SpreadLess(this MarketDepth depth, Unit price)
		{
			// Example: spread 0.5 and offset 0.1 fire once the spread drops below 0.4.
			var value = depth.SpreadPrice;
			return new AnonymousMarketDepthStrategyRule(depth, d => d.SpreadPrice < value - price) { Name = "{0} Spread < {1}".Put(depth.Security, price) };
		}

		#endregion

		#region BestBidPriceMoreAbsolute

		/// <summary>
		/// To form a rule for the event of price rise on the best bid by the given offset.
		/// </summary>
		/// <param name="depth">The order book to be tracked.</param>
		/// <param name="price">The price with which rule will be created.</param>
		/// <returns>Rule to price rise on the best bid.</returns>
		public static StrategyRule<MarketDepth> BestBidPriceMore(this MarketDepth depth, Unit price)
		{
			return new AnonymousMarketDepthStrategyRule(depth, CreateDepthPriceCondition(price, () => depth.BestBid, false)) { Name = "{0} Best bid price > {1}".Put(depth.Security, price) };
		}

		#endregion

		#region BestBidPriceLessAbsolute

		/// <summary>
		/// To form a rule for the event of price falling on the best bid by the given offset.
		/// </summary>
		/// <param name="depth">The order book/</param>
		/// <param name="price">The price with which rule will be created.</param>
		/// <returns>Rule to price falling on the best bid.</returns>
		public static StrategyRule<MarketDepth> BestBidPriceLess(this MarketDepth depth, Unit price)
		{
			return new AnonymousMarketDepthStrategyRule(depth, CreateDepthPriceCondition(price, () => depth.BestBid, true)) { Name = "{0} Best bid price > {1}".Put(depth.Security, price) };
		}

		#endregion

		#region BestAskPriceMoreAbsolute

		/// <summary>
		/// To form a rule for the event of price rise on the best ask by the given offset.
		/// </summary>
		/// <param name="depth">The order book to be tracked.</param>
		/// <param name="price">The price with which rule will be created.</param>
		/// <returns>Rule to price rise on the best ask.</returns>
		public static StrategyRule<MarketDepth> BestAskPriceMore(this MarketDepth depth, Unit price)
		{
			return new AnonymousMarketDepthStrategyRule(depth, CreateDepthPriceCondition(price, () => depth.BestAsk, false)) { Name = "{0} Best ask price > {1}".Put(depth.Security, price) };
		}

		#endregion

		#region BestAskPriceLessAbsolute

		/// <summary>
		/// To form a rule for the event of price falling on the best ask by the given offset.
		/// </summary>
		/// <param name="depth">The order book to be tracked.</param>
		/// <param name="price">The price with which rule will be created.</param>
		/// <returns>Rule to price falling on the best ask.</returns>
		public static StrategyRule<MarketDepth> BestAskPriceLess(this MarketDepth depth, Unit price)
		{
			return new AnonymousMarketDepthStrategyRule(depth, CreateDepthPriceCondition(price, () => depth.BestAsk, true)) { Name = "{0} Best ask price < {1}".Put(depth.Security, price) };
		}

		#endregion

		#region Create Conditions

		private static Func<MarketDepth, bool> CreateDepthPriceCondition(Unit price, Func<Quote> getQuote, bool isLess)
		{
			if (price == null)
				throw new ArgumentNullException("price");

			if (getQuote == null)
				throw new ArgumentNullException("getQuote");

			if (price.Value == 0)
				throw new ArgumentException("value", "price");

			if (price.Value < 0)
				throw new ArgumentException("n", "price");

			// The threshold comes from the book's best quote at creation. An empty side at that
			// moment makes construction throw.
			var current = getQuote();

			if (current == null)
				throw new ArgumentException("n", "getQuote");

			if (isLess)
			{
				// Example: best quote 100 and offset 1 fire when the best price falls below 99. It
				// is re-read on every quote change, and an empty side never fires.
				var p = (decimal)(current.Price - price);
				return depth =>
				{
					var quote = getQuote();
					return quote != null && quote.Price < p;
				};
			}
			else
			{
				var p = (decimal)(current.Price + price);
				return depth =>
				{
					var quote = getQuote();
					return quote != null && quote.Price > p;
				};
			}
		}

		#endregion

		#region Candle Conditions

		/// <summary>
		/// To form a rule for the event of close price of the candle rising by the given offset.
		/// </summary>
		/// <param name="candle">The candle to be tracked.</param>
		/// <param name="price">The price with which rule will be created.</param>
		/// <returns>Rule to close price rise of the candle.</returns>
		public static StrategyRule<Candle> ClosePriceMore(this Candle candle, Unit price)
		{
			if (candle == null)
				throw new ArgumentNullException("candle");

			return new AnonymousCandleStrategyRule(candle, candle.CreatePriceMoreCondition(price, c => c.ClosePrice, false)) { Name = "{0} Close Price > {1}".Put(candle, price) };
		}

		/// <summary>
		/// To form a rule for the event of close price of the candle falling by the given offset.
		/// </summary>
		/// <param name="candle">The candle to be tracked.</param>
		/// <param name="price">The price with which rule will be created.</param>
		/// <returns>Rule to close price falling of the candle.</returns>
		public static StrategyRule<Candle> ClosePriceLess(this Candle candle, Unit price)
		{
			if (candle == null)
				throw new ArgumentNullException("candle");

			return new AnonymousCandleStrategyRule(candle, candle.CreatePriceMoreCondition(price, c => c.ClosePrice, true)) { Name = "{0} Close Price < {1}".Put(candle, price) };
		}

		/// <summary>
		/// To form a rule for the event of price rise above absolute value on close price of the candle.
		/// </summary>
		/// <param name="candle">The candle to be tracked.</param>
		/// <param name="price">The price with which rule will be created.</param>
		/// <returns>Rule to price rise above absolute value on close price of the candle.</returns>
		public static StrategyRule<Candle> ClosePriceMoreAbsolute(this Candle candle, decimal price)
		{
			if (candle == null)
				throw new ArgumentNullException("candle");

			return new AnonymousCandleStrategyRule(candle, candle.CreatePriceMoreCondition(price, c => c.ClosePrice, false)) { Name = "{0} Close Price > {1}".Put(candle, price) };
		}

		/// <summary>
		/// To form a rule for the event of price falling of absolute value on close price of the candle.
		/// </summary>
		/// <param name="candle">The candle to be tracked.</param>
		/// <param name="price">The price with which rule will be created.</param>
		/// <returns>Rule to price falling of absolute value on close price of the candle.</returns>
		public static StrategyRule<Candle> ClosePriceLessAbsolute(this Candle candle, decimal price)
		{
			if (candle == null)
				throw new ArgumentNullException("candle");

			return new AnonymousCandleStrategyRule(candle, candle.CreatePriceMoreCondition(price, c => c.ClosePrice, true)) { Name = "{0} Close Price < {1}".Put(candle, price) };
		}

		private static Func<Candle, bool> CreatePriceMoreCondition(this Candle candle, Unit price, Func<Candle, decimal> getPrice, bool isLess)
		{
			if (candle == null)
				throw new ArgumentNullException("candle");

			if (price == null)
				throw new ArgumentNullException("price");

			if (getPrice == null)
				throw new ArgumentNullException("getPrice");

			if (price.Value == 0)
				throw new ArgumentException("value", "price");

			if (price.Value < 0)
				throw new ArgumentException("n", "price");

			if (isLess)
			{
				// The candle's price at creation is the baseline. Example: close 20 and offset 1
				// fire when the close drops below 19.
				var p = (decimal)(getPrice(candle) - price);
				return c => getPrice(c) < p;
			}
			else
			{
				var p = (decimal)(getPrice(candle) + price);
				return c => getPrice(c) > p;
			}
		}

		private static Func<Candle, bool> CreatePriceMoreCondition(this Candle candle, decimal price, Func<Candle, decimal> getPrice, bool isLess)
		{
			if (candle == null)
				throw new ArgumentNullException("candle");

			if (getPrice == null)
				throw new ArgumentNullException("getPrice");

			if (price == 0)
				throw new ArgumentException("value", "price");

			if (price < 0)
				throw new ArgumentException("n", "price");

			// The absolute threshold is compared strictly, so reaching the level exactly does not
			// fire.
			if (isLess)
				return c => getPrice(c) < price;
			else
				return c => getPrice(c) > price;
		}

		/// <summary>
		/// To form a rule for the change of the total volume of the entire candle to a given value.
		/// </summary>
		/// <param name="candle">The candle to be tracked.</param>
		/// <param name="volume">The volume with which the rule will be created.</param>
		/// <returns>Rule to increasing of candle total  volume.</returns>
		public static StrategyRule<Candle> TotalVolumeMoreAbsolute(this Candle candle, decimal volume)
		{
			if (candle == null)
				throw new ArgumentNullException("candle");

			return new AnonymousCandleStrategyRule(candle, c => c.TotalVolume > volume) { Name = candle + "Total Volume > {0}".Put(volume) };
		}

		/// <summary>
		/// To form a rule for the change of the total volume of the entire candle in relative value.
		/// </summary>
		/// <param name="candle">The candle to be tracked.</param>
		/// <param name="volume">The volume with which the rule will be created.</param>
		/// <returns>Rule for the change of the total volume of the entire candle.</returns>
		public static StrategyRule<Candle> TotalVolumeMore(this Candle candle, Unit volume)
		{
			if (candle == null)
				throw new ArgumentNullException("candle");

			// The volume at creation is the baseline. Example: volume 500 and offset 100 fire once
			// the total volume exceeds 600.
			var last = candle.TotalVolume;
			return new AnonymousCandleStrategyRule(candle, c => c.TotalVolume - last > volume) { Name = candle + "Total Volume > {0}".Put(volume) };
		}

		/// <summary>
		/// To form a rule for the event of the total volume of the candle, which is under the formation now, rise to the given value.
		/// </summary>
		/// <param name="token">Candle token.</param>
		/// <param name="volume">Volume, with which rule will be created.</param>
		/// <returns>Rule for the event of the total volume of the candle.</returns>
		public static StrategyRule<Candle> CurrentCandleTotalVolumeMoreAbsolute(this CandleToken token, decimal volume)
		{
			if (token == null)
				throw new ArgumentNullException("token");

			return new NewCandleStrategyRule(token, c => c.TotalVolume > volume) { Name = token + "Total Volume > {0}".Put(volume) };
		}

		/// <summary>
		/// To form a rule for the event of the total volume of the candle, which is under the formation now, change for the given value.
		/// </summary>
		/// <param name="token">Candle token.</param>
		/// <param name="volume">Volume, with which rule will be created.</param>
		/// <returns>Rule for the event of the total volume of the candle.</returns>
		public static StrategyRule<Candle> CurrentCandleTotalVolumeMore(this CandleToken token, Unit volume)
		{
			if (token == null)
				throw new ArgumentNullException("token");

			// The token must already have a current candle to supply the starting volume.
			// Otherwise construction throws.
			var candle = token.GetCandle();

			if (candle == null)
				throw new ArgumentException("candle", "token");

			var last = candle.TotalVolume;
			// The baseline comes from the candle current at creation, but the check runs against
			// whichever candle the token yields later, including a newer one.
			return new NewCandleStrategyRule(token, c => c.TotalVolume - last > volume) { Name = token + "Total Volume > {0}".Put(volume) };
		}

		/// <summary>
		/// To form a rule for new candles event.
		/// </summary>
		/// <param name="token">Candle token.</param>
		/// <returns>Rule for new candles event.</returns>
		public static StrategyRule<IEnumerable<Candle>> NewCandles(this CandleToken token)
		{
			return new NewCandlesStrategyRule(token);
		}

		/// <summary>
		/// To form a rule for candles changed event.
		/// </summary>
		/// <param name="token">Candle token.</param>
		/// <returns>Rule for candles changed event.</returns>
		public static StrategyRule<IEnumerable<Candle>> CandlesChanged(this CandleToken token)
		{
			return new CandlesChangedStrategyRule(token);
		}

		/// <summary>
		/// To form a rule for candles series created event.
		/// </summary>
		/// <param name="token">Candle token.</param>
		/// <returns>Rule for candles series created event.</returns>
		public static StrategyRule<IEnumerable<Candle>> CandlesFinished(this CandleToken token)
		{
			return new FinishedCandlesStrategyRule(token);
		}

		/// <summary>
		/// To form a rule for candles changed event.
		/// </summary>
		/// <param name="candle">Candle.</param>
		/// <returns>Rule for candles changed event.</returns>
		public static StrategyRule<Candle> Changed(this Candle candle)
		{
			return new AnonymousCandleStrategyRule(candle);
		}

		/// <summary>
		/// To form a rule for candle finished event.
		/// </summary>
		/// <param name="candle">Candle.</param>
		/// <returns>Rule for candle finished event.</returns>
		public static StrategyRule<Candle> Finished(this Candle candle)
		{
			return new FinishedCandleStrategyRule(candle);
		}

		#endregion

		#region StrategyNewMyTrades

		/// <summary>
		/// To form a rule for new own trades event.
		/// </summary>
		/// <param name="strategy">The strategy to be tracked.</param>
		/// <returns>Rule for new own trades event.</returns>
		public static StrategyRule<IEnumerable<MyTrade>> StrategyNewMyTrades(this Strategy strategy)
		{
			if (strategy == null)
				throw new ArgumentNullException("strategy");

			return new StrategyMyTradeStrategyRule(strategy);
		}

		#endregion

		#region StrategyNewOrder

		/// <summary>
		/// To form a rule for new order event.
		/// </summary>
		/// <param name="strategy">The strategy to be tracked.</param>
		/// <returns>Rule for new order event.</returns>
		public static StrategyRule<Order> StrategyNewOrder(this Strategy strategy)
		{
			if (strategy == null)
				throw new ArgumentNullException("strategy");

			return new StrategyOrderStrategyRule(strategy);
		}

		#endregion

		#region PositionChanged

		/// <summary>
		/// To form a rule for the position changed event.
		/// </summary>
		/// <param name="strategy">The strategy to be tracked.</param>
		/// <returns>Rule for the position changed event.</returns>
		public static StrategyRule<Strategy> PositionChanged(this Strategy strategy)
		{
			return new StrategyPositionStrategyRule(strategy);
		}

		#endregion

		#region Started

		/// <summary>
		/// To form a rule for the start event of strategy.
		/// </summary>
		/// <param name="strategy">The strategy to be tracked.</param>
		/// <returns>Rule for the start event of strategy.</returns>
		public static StrategyRule<Strategy> Started(this Strategy strategy)
		{
			if (strategy == null)
				throw new ArgumentNullException("strategy");

			return new AnonymousStrategyRule(strategy, s => s == ProcessStates.Started)
			{
				Name = strategy + " started"
			};
		}
		#endregion

		#region Stopping

		/// <summary>
		/// To form a rule for the early stop event of strategy.
		/// </summary>
		/// <param name="strategy">The strategy to be tracked.</param>
		/// <returns>Rule for the early stop event of strategy.</returns>
		public static StrategyRule<Strategy> Stopping(this Strategy strategy)
		{
			if (strategy == null)
				throw new ArgumentNullException("strategy");

			return new AnonymousStrategyRule(strategy, s => s == ProcessStates.Stopping)
			{
				Name = strategy + " stopping"
			};
		}

		#endregion

		#region Stopped

		/// <summary>
		/// To form a rule for the stop event of strategy.
		/// </summary>
		/// <param name="strategy">The strategy to be tracked.</param>
		/// <returns>Rule for the stop event of strategy.</returns>
		public static StrategyRule<Strategy> Stopped(this Strategy strategy)
		{
			if (strategy == null)
				throw new ArgumentNullException("strategy");

			return new AnonymousStrategyRule(strategy, s => s == ProcessStates.Stopped)
			{
				Name = strategy + " stopped"
			};
		}

		#endregion

		#region Error

		/// <summary>
		/// To form a rule for an error event of strategy.
		/// </summary>
		/// <param name="strategy">The strategy to be tracked.</param>
		/// <returns>Rule for an error event of strategy.</returns>
		public static StrategyRule<Strategy> Error(this Strategy strategy)
		{
			if (strategy == null)
				throw new ArgumentNullException("strategy");

			return new StrategyPropertyChangedRule(strategy, s => s.ErrorState == ErrorTypes.Error)
			{
				Name = strategy + " error"
			};
		}

		#endregion

		#region Warning

		/// <summary>
		/// To form a rule for a warning event of strategy.
		/// </summary>
		/// <param name="strategy">The strategy to be tracked.</param>
		/// <returns>Rule for a warning event of strategy.</returns>
		public static StrategyRule<Strategy> Warning(this Strategy strategy)
		{
			if (strategy == null)
				throw new ArgumentNullException("strategy");

			return new StrategyPropertyChangedRule(strategy, s => s.ErrorState == ErrorTypes.Warning)
			{
				Name = strategy + " warning"
			};
		}
		#endregion

		#region Trader

		/// <summary>
		/// Create a rule that signals at specified time intervals.
		/// </summary>
		/// <param name="trader">The trading engine to be tracked.</param>
		/// <param name="interval">Time Interval.</param>
		/// <param name="firstTimeRun">Will I send a first time alarm immediately after the rule created.</param>
		/// <returns>The rule that signals at specified time intervals.</returns>
		public static StrategyRule<ITrader> IntervalElapsed(this ITrader trader, TimeSpan interval, bool firstTimeRun = false)
		{
			if (trader == null)
				throw new ArgumentNullException("trader");

			// With a condition that is always true, the rule fires at each interval boundary of
			// market time.
			return new TraderRule(trader, interval, () => true, firstTimeRun);
		}
		#endregion

		#region When

		/// <summary>
		/// To add a rule to the strategy.
		/// </summary>
		/// <param name="strategy">The strategy.</param>
		/// <param name="rule">The rule.</param>
		/// <returns>The added rule.</returns>
		public static StrategyRule When(this Strategy strategy, StrategyRule rule)
		{
			if (strategy == null)
				throw new ArgumentNullException("strategy");

			if (rule == null)
				throw new ArgumentNullException("rule");

			// The rule is added to the strategy's rule set and returned as the same instance, so
			// calls can be chained.
			strategy.Rules.Add(rule);
			return rule;
		}

		/// <summary>
		/// To add a rule to the strategy.
		/// </summary>
		/// <typeparam name="TArg">The type of the rule argument.</typeparam>
		/// <param name="strategy">The strategy.</param>
		/// <param name="rule">The rule.</param>
		/// <returns>The added rule.</returns>
		public static StrategyRule<TArg> When<TArg>(this Strategy strategy, StrategyRule<TArg> rule)
		{
			if (strategy == null)
				throw new ArgumentNullException("strategy");

			if (rule == null)
				throw new ArgumentNullException("rule");

			// The generic overload keeps the typed rule, so the caller can still use the typed
			// argument after chaining.
			strategy.Rules.Add(rule);
			return rule;
		}

		/// <summary>
		/// To add a rule to the strategy that checks the condition at specified time intervals.
		/// </summary>
		/// <param name="strategy">The strategy.</param>
		/// <param name="condition">The condition.</param>
		/// <param name="interval">Time Interval.</param>
		/// <returns>The added rule.</returns>
		public static StrategyRule<ITrader> When(this Strategy strategy, Func<bool> condition, TimeSpan interval)
		{
			if (strategy == null)
				throw new ArgumentNullException("strategy");

			// The interval rule is bound to the strategy's trader and never fires on creation. The
			// condition is checked only when the due time has passed.
			return strategy.When<ITrader>(new TraderRule(strategy.Connector, interval, condition, false));
		}

		#endregion

		#region Helper classes

		private abstract class TraderRuleHelper<TArg> : StrategyRule<TArg>
		{
			private Security _security;

			/// <summary>
			/// Holds the tracked security for trader-driven rules. The security is fixed at
			/// construction.
			/// </summary>
			protected TraderRuleHelper(Security security)
			{
				if (security == null)
					throw new ArgumentNullException("security");

				// The security must already belong to a trader, because every derived rule
				// subscribes to trader events in its constructor.
				if (security.Trader == null)
					throw new ArgumentException("trader");

				Security = security;
			}

			protected Security Security
			{
				get { return _security; }
				private set { _security = value; }
			}
		}

		private class CandleRule : StrategyRule<Candle>
		{
			private Candle _candle;

			protected CandleRule(Candle candle)
			{
				if (candle == null)
					throw new ArgumentNullException("candle");

				// The candle must carry a token, because the subscription goes through the token's
				// source.
				if (candle.Token == null)
					throw new ArgumentException("token", "candle");

				Candle = candle;
			}

			protected Candle Candle
			{
				get { return _candle; }
				private set { _candle = value; }
			}
		}

		private class CandleTokenRule<TArg> : StrategyRule<TArg>
		{
			private CandleToken _token;

			protected CandleTokenRule(CandleToken token)
			{
				if (token == null)
					throw new ArgumentNullException("token");

				// A token without a source cannot be subscribed to, so it is rejected.
				if (token.Source == null)
					throw new ArgumentException("source", "token");

				Token = token;
			}

			protected CandleToken Token
			{
				get { return _token; }
				private set { _token = value; }
			}
		}

		private abstract class StrategyRuleHelper<TArg> : StrategyRule<TArg>
		{
			private Strategy _strategy;

			protected StrategyRuleHelper(Strategy strategy)
			{
				if (strategy == null)
					throw new ArgumentNullException("strategy");

				Strategy = strategy;
			}

			protected Strategy Strategy
			{
				get { return _strategy; }
				private set { _strategy = value; }
			}
		}

		private abstract class MarketDepthRuleHelper : StrategyRule<MarketDepth>
		{
			private MarketDepth _depth;

			protected MarketDepthRuleHelper(MarketDepth depth)
			{
				if (depth == null)
					throw new ArgumentNullException("depth");

				// The book must have a trader, and a book without one is rejected.
				if (depth.Trader == null)
					throw new ArgumentException("depth");

				Depth = depth;
			}

			protected MarketDepth Depth
			{
				get { return _depth; }
				private set { _depth = value; }
			}
		}

		private abstract class TraderRuleBase : StrategyRule<ITrader>
		{
			private ITrader _trader;

			protected TraderRuleBase(ITrader trader)
			{
				if (trader == null)
					throw new ArgumentNullException("trader");

				Trader = trader;
			}

			protected ITrader Trader
			{
				get { return _trader; }
				private set { _trader = value; }
			}
		}

		private sealed partial class AnonymousOrderStrategyRule : OrderStrategyRuleHelper<Order>
		{
			private readonly Func<Order, bool> _isOk;

			public AnonymousOrderStrategyRule(Order order, Func<Order, bool> isOk)
				: base(order)
			{
				if (isOk == null)
					throw new ArgumentNullException("isOk");

				_isOk = isOk;

				CheckTraderSubscribed();
			}

			protected override void SubscribeTrader()
			{
				// Conditional (stop) orders are reported through the trader's stop-order events
				// and all other orders through the regular ones. UnsubscribeTrader must pick the
				// same branch, so the order type must not change while the rule is alive.
				if (Order.Type == OrderTypes.Conditional)
					Order.Trader.StopOrdersChanged += OnOrdersChanged;
				else
					Order.Trader.OrdersChanged += OnOrdersChanged;
			}

			protected override void UnsubscribeTrader()
			{
				if (Order.Type == OrderTypes.Conditional)
					Order.Trader.StopOrdersChanged -= OnOrdersChanged;
				else
					Order.Trader.OrdersChanged -= OnOrdersChanged;
			}

			private void OnOrdersChanged(IEnumerable<Order> orders)
			{
				// The rule fires only when the tracked order is in the changed batch and, with a
				// predicate, passes it.
				if (orders.Contains(Order) && (_isOk == null || _isOk(Order)))
					Activate(Order);
			}
		}

		private class AnonymousMarketDepthStrategyRule : MarketDepthRuleHelper
		{
			private readonly Func<MarketDepth, bool> _isOk;

			public AnonymousMarketDepthStrategyRule(MarketDepth depth)
				: base(depth)
			{
				Name = "Order Book Event " + depth.Security;

				// The subscription is made in the one-argument constructor, which the predicate
				// overload chains to. Until _isOk is assigned, the handler behaves as an
				// unconditional change rule.
				Depth.QuotesChanged += OnQuotesChanged;
			}

			public AnonymousMarketDepthStrategyRule(MarketDepth depth, Func<MarketDepth, bool> isOk)
				: this(depth)
			{
				if (isOk == null)
					throw new ArgumentNullException("isOk");

				_isOk = isOk;
			}

			private void OnQuotesChanged()
			{
				// With no predicate, every quote change of the book activates the rule.
				if (_isOk == null || _isOk(Depth))
					Activate(Depth);
			}

			protected override void DisposeManaged()
			{
				Depth.QuotesChanged -= OnQuotesChanged;
				base.DisposeManaged();
			}
		}

		private class AnonymousCandleStrategyRule : CandleRule
		{
			private readonly Func<Candle, bool> _isOk;

			public AnonymousCandleStrategyRule(Candle candle)
				: base(candle)
			{
				Name = "Candle Event " + candle;

				Candle.Token.Source.CandlesChanged += OnCandlesChanged;
			}

			public AnonymousCandleStrategyRule(Candle candle, Func<Candle, bool> isOk)
				: this(candle)
			{
				if (isOk == null)
					throw new ArgumentNullException("isOk");

				_isOk = isOk;
			}

			private void OnCandlesChanged(CandleToken token, IEnumerable<Candle> candles)
			{
				// The source serves many tokens, so events for other tokens are ignored.
				if (token == Candle.Token)
				{
					// The rule fires only when this candle is in the changed batch and, with a
					// predicate, passes it.
					if (candles.Contains(Candle) && (_isOk == null || _isOk(Candle)))
						Activate(Candle);
				}
			}

			protected override void DisposeManaged()
			{
				Candle.Token.Source.CandlesChanged -= OnCandlesChanged;
				base.DisposeManaged();
			}
		}

		private class RegisteredOrderStrategyRule : OrderStrategyRuleHelper<Order>
		{
			public RegisteredOrderStrategyRule(Order order)
				: base(order)
			{
				Name = "Order registration Event " + order.TransactionId;

				CheckTraderSubscribed();
			}

			protected override void SubscribeTrader()
			{
				if (Order.Type == OrderTypes.Conditional)
					Order.Trader.NewStopOrders += OnNewStopOrders;
				else
					Order.Trader.NewOrders += OnNewOrders;
			}

			protected override void UnsubscribeTrader()
			{
				if (Order.Type == OrderTypes.Conditional)
					Order.Trader.NewStopOrders -= OnNewStopOrders;
				else
					Order.Trader.NewOrders -= OnNewOrders;
			}

			private void OnNewStopOrders(IEnumerable<Order> orders)
			{
				if (orders.Contains(Order))
					Activate(Order);
			}

			private void OnNewOrders(IEnumerable<Order> orders)
			{
				if (orders.Contains(Order))
					Activate(Order);
			}
		}

		private class FailedOrderStrategyRule : OrderStrategyRuleHelper<OrderFail>
		{
			public FailedOrderStrategyRule(Order order)
				: base(order)
			{
				Name = "Order error event of registration " + order.TransactionId;

				CheckTraderSubscribed();
			}

			protected override void SubscribeTrader()
			{
				if (Order.Type == OrderTypes.Conditional)
					Order.Trader.StopOrdersFailed += OnStopOrdersFailed;
				else
					Order.Trader.OrdersFailed += OnOrdersFailed;
			}

			protected override void UnsubscribeTrader()
			{
				if (Order.Type == OrderTypes.Conditional)
					Order.Trader.StopOrdersFailed -= OnStopOrdersFailed;
				else
					Order.Trader.OrdersFailed -= OnOrdersFailed;
			}

			private void OnStopOrdersFailed(IEnumerable<OrderFail> orders)
			{
				// Only the first failure record for this order in the batch is passed to Activate.
				var fail = orders.FirstOrDefault(of => of.Order == Order);

				if (fail != null)
					Activate(fail);
			}

			private void OnOrdersFailed(IEnumerable<OrderFail> orders)
			{
				var fail = orders.FirstOrDefault(of => of.Order == Order);

				if (fail != null)
					Activate(fail);
			}
		}

		private class NewOrderTradesStrategyRule : OrderStrategyRuleHelper<IEnumerable<MyTrade>>
		{
			public NewOrderTradesStrategyRule(Order order)
				: base(order)
			{
				Name = "New trade event in the order " + order.TransactionId;

				CheckTraderSubscribed();
			}

			protected override void SubscribeTrader()
			{
				Order.Trader.NewMyTrades += OnNewMyTrades;
			}

			protected override void UnsubscribeTrader()
			{
				Order.Trader.NewMyTrades -= OnNewMyTrades;
			}

			private void OnNewMyTrades(IEnumerable<MyTrade> trades)
			{
				// For a conditional order, trades of the order it produced (DerivedOrder) also
				// count, so the rule fires on fills of the generated order. Only matching trades
				// are passed on, and an empty result does not activate.
				var counterTrades = trades
					.Where(by => by.Order == Order || (Order.Type == OrderTypes.Conditional && by.Order == Order.DerivedOrder))
					.ToArray();

				if (counterTrades.Length > 0)
					Activate(counterTrades);
			}
		}

		private class PortfolioStrategyRule : StrategyRule<Portfolio>
		{
			private readonly Func<Portfolio, bool> _isActive;
			private readonly Portfolio _portfolio;

			public PortfolioStrategyRule(Portfolio portfolio, Func<Portfolio, bool> isActive)
			{
				if (portfolio == null)
					throw new ArgumentNullException("portfolio");

				if (isActive == null)
					throw new ArgumentNullException("isActive");

				// The trader is taken from the portfolio at construction. Its PortfoliosChanged
				// event is the only trigger, and the same trader is used to unsubscribe.
				if (portfolio.Trader == null)
					throw new ArgumentException("portfolio");

				_isActive = isActive;
				_portfolio = portfolio;
				this._portfolio.Trader.PortfoliosChanged += OnTraderPortfolioChanged;
			}

			private void OnTraderPortfolioChanged(IEnumerable<Portfolio> portfolios)
			{
				// The portfolio argument of the event is ignored. The condition is evaluated
				// against the tracked portfolio on every portfolio change from the trader.
				if (_isActive(this._portfolio))
					Activate(this._portfolio);
			}

			protected override void DisposeManaged()
			{
				this._portfolio.Trader.PortfoliosChanged -= OnTraderPortfolioChanged;
				base.DisposeManaged();
			}
		}

		private class SecurityTradeStrategyRule : TraderRuleHelper<Trade>
		{
			private readonly Func<Trade, bool> _isOk;

			public SecurityTradeStrategyRule(Security security, Func<Trade, bool> isOk)
				: base(security)
			{
				if (isOk == null)
					throw new ArgumentNullException("isOk");

				Name = "Trade Event " + security;

				_isOk = isOk;

				// Both security changes and new trades feed the same predicate. DisposeManaged
				// must remove both handlers.
				Security.Trader.SecuritiesChanged += OnTraderSecurityChanged;
				Security.Trader.NewTrades += OnNewTrades;
			}

			private void OnTraderSecurityChanged(IEnumerable<Security> securities)
			{
				var trade = FindTrade(securities.Where(s => s == Security));

				if (trade != null)
					Activate(trade);
			}

			private Trade FindTrade(IEnumerable<Security> securities)
			{
				foreach (var security in securities)
				{
					var basket = security as BasketSecurity;

					if (basket != null)
					{
						// When a basket is met, the search descends into its inner securities and
						// returns that result. Securities later in the batch are not examined.
						return basket.InnerSecurities.SyncGet(c => FindTrade(c));
					}
					else
					{
						// Only the rule's own security (or a basket's inner ones) is judged, by its
						// LastTrade.
						if (security.LastTrade == null || !_isOk(security.LastTrade))
							continue;

						return security.LastTrade;
					}
				}

				return null;
			}

			private void OnNewTrades(IEnumerable<Trade> trades)
			{
				var trade = FindTrade(Security, trades);

				if (trade != null)
					Activate(trade);
			}

			private Trade FindTrade(Security security, IEnumerable<Trade> trades)
			{
				var basket = security as BasketSecurity;

				if (basket != null)
				{
					// Inner securities of a basket are searched recursively, and the first
					// non-null trade is returned. SyncGet wraps the access to the inner
					// collection.
					return basket.InnerSecurities.SyncGet(c => c.Select(s => FindTrade(s, trades)).FirstOrDefault(t => t != null));
				}
				else
				{
					// The first trade of the security in the batch that passes is taken.
					var trade = trades.FirstOrDefault(t => t.Security == security && _isOk(t));

					if (trade != null)
						return trade;
				}

				return null;
			}

			protected override void DisposeManaged()
			{
				Security.Trader.NewTrades -= OnNewTrades;
				Security.Trader.SecuritiesChanged -= OnTraderSecurityChanged;
				base.DisposeManaged();
			}
		}

		private class MarketDepthStrategyRule : TraderRuleHelper<MarketDepth>
		{
			public MarketDepthStrategyRule(Security security)
				: base(security)
			{
				Name = "Order Book Event " + security;

				Security.Trader.QuotesChanged += OnTraderQuotesChanged;
			}

			private void OnTraderQuotesChanged(IEnumerable<MarketDepth> depths)
			{
				// Only the first order book for the security in the batch is passed on.
				var depth = depths.FirstOrDefault(d => d.Security == Security);

				if (depth != null)
					Activate(depth);
			}

			protected override void DisposeManaged()
			{
				Security.Trader.QuotesChanged -= OnTraderQuotesChanged;
				base.DisposeManaged();
			}
		}

		private class BasketMarketDepthStrategyRule : TraderRuleHelper<IEnumerable<MarketDepth>>
		{
			public BasketMarketDepthStrategyRule(BasketSecurity security)
				: base(security)
			{
				Name = "Order Book Event " + security;

				Security.Trader.QuotesChanged += OnTraderQuotesChanged;
			}

			private void OnTraderQuotesChanged(IEnumerable<MarketDepth> depths)
			{
				// Order books are collected recursively through nested baskets, and all matches
				// are passed on together. A batch with none of them does not activate.
				var depth = FindDepth(Security, depths).ToArray();

				if (depth.Count() > 0)
					Activate(depth);
			}

			private IEnumerable<MarketDepth> FindDepth(Security security, IEnumerable<MarketDepth> depths)
			{
				var basket = security as BasketSecurity;

				if (basket != null)
				{
					// Each inner security may itself be a basket, so the search recurses until
					// plain securities are reached.
					return basket.InnerSecurities.SyncGet(inner => inner.SelectMany(s => FindDepth(s, depths)));
				}

				return depths.Where(d => d.Security == security);
			}

			protected override void DisposeManaged()
			{
				Security.Trader.QuotesChanged -= OnTraderQuotesChanged;
				base.DisposeManaged();
			}
		}

		private class AnonymousStrategyRule : StrategyRuleHelper<Strategy>
		{
			private readonly Func<ProcessStates, bool> _isOk;

			public AnonymousStrategyRule(Strategy strategy, Func<ProcessStates, bool> isOk)
				: base(strategy)
			{
				if (isOk == null)
					throw new ArgumentNullException("isOk");

				_isOk = isOk;
				// The handler reads the strategy's current ProcessState, not the event argument.
				// The predicate therefore sees the state at the time the handler runs.
				Strategy.ProcessStateChanged += OnStrategyProcessStateChanged;
			}

			void OnStrategyProcessStateChanged(Strategy strategy)
			{
				if (_isOk(Strategy.ProcessState))
					Activate(Strategy);
			}

			protected override void DisposeManaged()
			{
				Strategy.ProcessStateChanged -= OnStrategyProcessStateChanged;
				base.DisposeManaged();
			}
		}

		private class StrategyPropertyChangedRule : StrategyRuleHelper<Strategy>
		{
			private readonly Func<Strategy, bool> _isOk;

			public StrategyPropertyChangedRule(Strategy strategy, Func<Strategy, bool> isOk)
				: base(strategy)
			{
				if (isOk == null)
					throw new ArgumentNullException("isOk");

				_isOk = isOk;
				Strategy.PropertyChanged += OnStrategyPropertyChanged;
			}

			private void OnStrategyPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
			{
				// Any property change re-evaluates the predicate. An error or warning state that
				// persists fires again on each further property change.
				if (_isOk(Strategy))
					Activate(Strategy);
			}

			protected override void DisposeManaged()
			{
				Strategy.PropertyChanged -= OnStrategyPropertyChanged;
				base.DisposeManaged();
			}
		}

		private class PositionRule : StrategyRule<Position>
		{
			private readonly Func<Position, bool> _isActive;
			private readonly Position _position;

			public PositionRule(Position position, Func<Position, bool> isActive)
			{
				if (position == null)
					throw new ArgumentNullException("position");

				if (isActive == null)
					throw new ArgumentNullException("isActive");

				// The position reaches its trader through its portfolio, and that trader's
				// PositionsChanged is the only trigger.
				if (position.Portfolio.Trader == null)
					throw new ArgumentException("position");

				_isActive = isActive;
				_position = position;
				this._position.Portfolio.Trader.PositionsChanged += OnTraderPositionChanged;
			}

			private void OnTraderPositionChanged(IEnumerable<Position> positions)
			{
				// The changed positions are ignored. The condition is checked for the tracked
				// position on every batch.
				if (_isActive(this._position))
					Activate(this._position);
			}

			protected override void DisposeManaged()
			{
				this._position.Portfolio.Trader.PositionsChanged -= OnTraderPositionChanged;
				base.DisposeManaged();
			}
		}

		private class SecurityStrategyRule : TraderRuleHelper<Security>
		{
			private readonly Func<Security, bool> _isOk;

			public SecurityStrategyRule(Security security)
				: base(security)
			{
				Name = "Security change Event " + security;

				Security.Trader.SecuritiesChanged += OnTraderSecuritiesChanged;
			}

			public SecurityStrategyRule(Security security, Func<Security, bool> isOk)
				: this(security)
			{
				if (isOk == null)
					throw new ArgumentNullException("isOk");

				_isOk = isOk;
			}

			private void OnTraderSecuritiesChanged(IEnumerable<Security> securities)
			{
				var basket = Security as BasketSecurity;

				if (basket != null)
				{
					// For a basket, any changed inner security that passes the predicate
					// qualifies, and only the first one found is passed to Activate.
					var result = securities.Where(sec =>  basket.InnerSecurities.Contains(sec) && (_isOk == null || _isOk(sec))).ToArray();

					if (result.Length > 0)
						Activate(result[0]);
				}
				else
				{
					// The rule fires only when this security is in the changed batch. Without a
					// predicate, every change fires it.
					if (securities.Contains(Security) && (_isOk == null || _isOk(Security)))
						Activate(Security);
				}
			}

			protected override void DisposeManaged()
			{
				Security.Trader.SecuritiesChanged -= OnTraderSecuritiesChanged;
				base.DisposeManaged();
			}
		}

		private class StrategyMyTradeStrategyRule : StrategyRuleHelper<IEnumerable<MyTrade>>
		{
			public StrategyMyTradeStrategyRule(Strategy strategy)
				: base(strategy)
			{
				Name = "New own trades event " + strategy;

				Strategy.NewMyTrades += OnStrategyNewMyTrades;
			}

			private void OnStrategyNewMyTrades(IEnumerable<MyTrade> myTrades)
			{
				// Every batch of own trades activates the rule, with no filtering.
				Activate(myTrades);
			}

			protected override void DisposeManaged()
			{
				Strategy.NewMyTrades -= OnStrategyNewMyTrades;
				base.DisposeManaged();
			}
		}

		private class StrategyOrderStrategyRule : StrategyRuleHelper<Order>
		{
			public StrategyOrderStrategyRule(Strategy strategy)
				: base(strategy)
			{
				Name = "New order event " + strategy;

				Strategy.OrderRegistered += OnStrategyNewOrder;
				// Regular and stop orders share one handler, so the rule fires for either kind.
				Strategy.NewStopOrder += OnStrategyNewOrder;
			}

			private void OnStrategyNewOrder(Order order)
			{
				Activate(order);
			}

			protected override void DisposeManaged()
			{
				Strategy.OrderRegistered -= OnStrategyNewOrder;
				Strategy.NewStopOrder -= OnStrategyNewOrder;
				base.DisposeManaged();
			}
		}

		private class NewCandleStrategyRule : CandleTokenRule<Candle>
		{
			private readonly Func<Candle, bool> _isOk;

			public NewCandleStrategyRule(CandleToken token, Func<Candle, bool> isOk)
				: base(token)
			{
				if (isOk == null)
					throw new ArgumentNullException("isOk");

				_isOk = isOk;
				Token.Source.NewCandles += OnNewCandles;
				Token.Source.CandlesChanged += OnCandlesChanged;
			}

			private void OnNewCandles(CandleToken token, IEnumerable<Candle> candles)
			{
				EvaluateToken(token);
			}

			private void OnCandlesChanged(CandleToken token, IEnumerable<Candle> candles)
			{
				EvaluateToken(token);
			}

			private void EvaluateToken(CandleToken token)
			{
				if (token == Token)
				{
					// Both new-candle and changed-candle events re-evaluate the token's current
					// candle rather than the candles in the event.
					var candle = token.GetCandle();

					if (_isOk(candle))
						Activate(candle);
				}
			}

			protected override void DisposeManaged()
			{
				Token.Source.NewCandles -= OnNewCandles;
				Token.Source.CandlesChanged -= OnCandlesChanged;
				base.DisposeManaged();
			}
		}

		private class NewCandlesStrategyRule : CandleTokenRule<IEnumerable<Candle>>
		{
			public NewCandlesStrategyRule(CandleToken token)
				: base(token)
			{
				Name = "New candles event " + token;

				Token.Source.NewCandles += OnNewCandles;
			}

			private void OnNewCandles(CandleToken token, IEnumerable<Candle> candles)
			{
				// All candles of the batch are passed on unfiltered once the token matches.
				if (token == Token)
					Activate(candles);
			}

			protected override void DisposeManaged()
			{
				Token.Source.NewCandles -= OnNewCandles;
				base.DisposeManaged();
			}
		}

		private class CandlesChangedStrategyRule : CandleTokenRule<IEnumerable<Candle>>
		{
			public CandlesChangedStrategyRule(CandleToken token)
				: base(token)
			{
				Name = "Candles changed event " + token;

				Token.Source.CandlesChanged += OnCandlesChanged;
			}

			private void OnCandlesChanged(CandleToken token, IEnumerable<Candle> candles)
			{
				if (token == Token)
					Activate(candles);
			}

			protected override void DisposeManaged()
			{
				Token.Source.CandlesChanged -= OnCandlesChanged;
				base.DisposeManaged();
			}
		}

		private class NewSecurityTradesStrategyRule : TraderRuleHelper<IEnumerable<Trade>>
		{
			public NewSecurityTradesStrategyRule(Security security)
				: base(security)
			{
				Name = "New trade event " + security;

				Security.Trader.NewTrades += OnNewTrades;
			}

			private void OnNewTrades(IEnumerable<Trade> trades)
			{
				var result = trades
					.Where(trade =>
					{
						var basket = Security as BasketSecurity;

						if (basket != null)
							return basket.InnerSecurities.Contains(trade.Security);
						else
							return trade.Security == Security;
					})
					.ToArray();

				if (result.Length > 0)
					Activate(result);
			}

			protected override void DisposeManaged()
			{
				Security.Trader.NewTrades -= OnNewTrades;
				base.DisposeManaged();
			}
		}

		private class FinishedCandlesStrategyRule : CandleTokenRule<IEnumerable<Candle>>
		{
			public FinishedCandlesStrategyRule(CandleToken token)
				: base(token)
			{
				Name = "Series candles created event " + token;

				Token.Source.CandlesFinished += OnCandlesFinished;
			}

			private void OnCandlesFinished(CandleToken token, IEnumerable<Candle> candles)
			{
				if (token == Token)
					Activate(candles);
			}

			protected override void DisposeManaged()
			{
				Token.Source.CandlesFinished -= OnCandlesFinished;
				base.DisposeManaged();
			}
		}

		private class StrategyPositionStrategyRule : StrategyRuleHelper<Strategy>
		{
			public StrategyPositionStrategyRule(Strategy strategy)
				: base(strategy)
			{
				Name = "Position Changed Event " + strategy;

				// Position changes come from the strategy's position manager, not from the trader.
				Strategy.PositionManager.PositionChanged += OnStrategyPositionChanged;
			}

			private void OnStrategyPositionChanged()
			{
				Activate(Strategy);
			}

			protected override void DisposeManaged()
			{
				Strategy.PositionManager.PositionChanged -= OnStrategyPositionChanged;
				base.DisposeManaged();
			}
		}

		private class TraderRule : TraderRuleBase
		{
			private readonly TimeSpan _interval;
			private readonly Func<bool> _condition;
			private DateTime _nextTimeAwake;
			private readonly bool _firstTimeRun;

			/// <summary>
			/// Ticks are driven by the trader's market time, and the interval is added to it to
			/// compute each due time.
			/// </summary>
			public TraderRule(ITrader trader, TimeSpan interval, Func<bool> condition, bool firstTimeRun = false)
				: base(trader)
			{
				if (condition == null)
					throw new ArgumentNullException("condition");

				_firstTimeRun = firstTimeRun;
				_interval = interval;
				_condition = condition;

				// With firstTimeRun, the first wake-up is due at the current market time, so the
				// next time change can fire at once. Otherwise the first signal comes one interval
				// later.
				if (_firstTimeRun)
					_nextTimeAwake = trader.MarketTime;
				else
					_nextTimeAwake = trader.MarketTime + _interval;

				Name = "Elapsed timer " + interval;

				Trader.MarketTimeChanged += OnTraderMarketTimeChanged;
			}

			private void OnTraderMarketTimeChanged()
			{
				// Time is the trader's market time, not the wall clock, and the rule only advances
				// when MarketTimeChanged is raised. While the condition is false, the due time
				// stays put, so the condition is rechecked on every time change.
				if (Trader.MarketTime >= _nextTimeAwake && _condition())
				{
					// The due time moves forward by exactly one interval, not to "now". After a
					// gap, the rule fires on several consecutive time changes until it catches up.
					// Example: interval 1 min, due 10:00, market time jumps to 10:03; it fires and
					// the next due is 10:01, so the next change fires again, and so on.
					_nextTimeAwake += _interval;
					Activate(Trader);
				}
			}

			protected override void DisposeManaged()
			{
				Trader.MarketTimeChanged -= OnTraderMarketTimeChanged;
				base.DisposeManaged();
			}
		}

		private class FinishedCandleStrategyRule : CandleRule
		{
			public FinishedCandleStrategyRule(Candle candle)
				: base(candle)
			{
				Name = "Candle Complete event " + candle;

				Candle.Token.Source.CandlesFinished += OnCandlesFinished;
			}

			private void OnCandlesFinished(CandleToken token, IEnumerable<Candle> candles)
			{
				// The rule fires only when this specific candle is reported finished for its
				// token.
				if (token == Candle.Token && candles.Contains(Candle))
					Activate(Candle);
			}

			protected override void DisposeManaged()
			{
				Candle.Token.Source.CandlesFinished -= OnCandlesFinished;
				base.DisposeManaged();
			}
		}

		private abstract class OrderStrategyRuleHelper<TArg> : StrategyRule<TArg>
		{
			private Order _order;

            protected abstract void SubscribeTrader();

			protected abstract void UnsubscribeTrader();

			/// <summary>
			/// When the order has no trader yet, the rule cannot subscribe to trader events. It
			/// listens to the order's own property changes instead and retries the subscription on
			/// each one. Derived constructors call CheckTraderSubscribed themselves, which covers
			/// an order that already has a trader.
			/// </summary>
			protected OrderStrategyRuleHelper(Order order)
			{
				if (order == null)
					throw new ArgumentNullException("order");

				Order = order;

				if (order.Trader == null)
					order.PropertyChanged += OnOrderPropertyChanged;
			}

			private void OnOrderPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
			{
				// Until a trader appears, the handler stays attached and retries on every property
				// change. Once the subscription succeeds, it detaches so trader events are not
				// subscribed twice.
				if (!CheckTraderSubscribed())
					return;

				Order.PropertyChanged -= OnOrderPropertyChanged;
			}

			protected Order Order
			{
				get { return _order; }
				private set { _order = value; }
			}

			/// <summary>
			/// Subscribes to the trader events only when Order.Trader is set, and returns whether
			/// it did. Both the constructors and the property-change handler rely on the return
			/// value.
			/// </summary>
			protected bool CheckTraderSubscribed()
			{
				if (Order.Trader != null)
				{
					SubscribeTrader();

					return true;
				}

				return false;
			}

			protected override void DisposeManaged()
			{
				Order.PropertyChanged -= OnOrderPropertyChanged;

				// Unsubscribes only when a trader is present, mirroring the condition under which
				// SubscribeTrader runs.
				if (Order.Trader != null)
				{
					UnsubscribeTrader();
				}

				base.DisposeManaged();
			}
		}

		#endregion
	}
}
