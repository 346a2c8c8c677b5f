namespace Ecng.Trading.Algo
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Ecng.ComponentModel;
	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// Helpers of traders, orders and trades.
	/// </summary>
	public static class TraderHelper
	{
		/// <summary>Rounds the price to a multiple of the security's price step.</summary>
		public static double ShrinkPrice(Security security, double price, ShrinkRules rule)
		{
			if (security == null)
				throw new ArgumentNullException("security");

			if (security.MinStepSize == 0)
				throw new ArgumentException(LocalizedStrings.MinStepZero, "security");

			var steps = price / security.MinStepSize;
			steps = rule == ShrinkRules.Less ? Math.Floor(steps) : rule == ShrinkRules.More ? Math.Ceiling(steps) : Math.Round(steps);
			return Math.Round(steps * security.MinStepSize, Math.Min(15, Math.Max(security.Decimals, DecimalsOf(security.MinStepSize))));
		}

		private static int DecimalsOf(double step)
		{
			var decimals = 0;

			while (decimals < 15 && Math.Abs(step - Math.Round(step, decimals)) > 1e-12)
				decimals++;

			return decimals;
		}

		/// <summary>Tells whether the trader's market time falls in the working time; no periods means always.</summary>
		public static bool IsTradeTime(WorkingTime time, ITrader trader)
		{
			if (time == null)
				throw new ArgumentNullException("time");

			if (trader == null)
				throw new ArgumentNullException("trader");

			return time.Times.Count == 0 || time.Times.Any(r => r.Contains(trader.MarketTime.TimeOfDay));
		}

		/// <summary>Throws when the order cannot be registered.</summary>
		public static void CheckOrder(Order order)
		{
			if (order == null)
				throw new ArgumentNullException("order");

			if (order.Security == null)
				throw new ArgumentException("The order has no security.", "order");

			if (order.Portfolio == null)
				throw new ArgumentException("The order has no portfolio.", "order");

			if (order.Volume <= 0)
				throw new ArgumentOutOfRangeException("order", order.Volume, "The order volume must be positive.");

			if (order.Type == OrderTypes.Limit && order.Price <= 0)
				throw new ArgumentOutOfRangeException("order", order.Price, "A limit order needs a positive price.");

			if (order.Type == OrderTypes.Conditional && order.StopCondition == null)
				throw new ArgumentException("A stop order needs a condition.", "order");
		}

		/// <summary>Throws when the order cannot be cancelled.</summary>
		public static void CheckOrderForCancel(Order order)
		{
			if (order == null)
				throw new ArgumentNullException("order");

			if (order.TransactionId == 0 && order.Id == 0)
				throw new ArgumentException("The order was never registered.", "order");
		}

		/// <summary>Cancels the active orders that match every filter given.</summary>
		public static void CancelOrders(ITrader trader, IEnumerable<Order> orders, bool? isStopOrder, Portfolio portfolio, OrderDirections? direction, string classCode, Security security)
		{
			if (trader == null)
				throw new ArgumentNullException("trader");

			if (orders == null)
				throw new ArgumentNullException("orders");

			var toCancel = orders.Where(o => o.State == OrderStates.Active
				&& (isStopOrder == null || (o.Type == OrderTypes.Conditional) == isStopOrder)
				&& (portfolio == null || o.Portfolio == portfolio)
				&& (direction == null || o.Direction == direction)
				&& (classCode == null || o.Security.Class == classCode)
				&& (security == null || o.Security == security)).ToArray();

			foreach (var order in toCancel)
				trader.CancelOrder(order);
		}

		/// <summary>The start of the frame holding the time.</summary>
		public static DateTime GetFrameStart(DateTime time, TimeSpan timeFrame)
		{
			if (timeFrame <= TimeSpan.Zero)
				throw new ArgumentOutOfRangeException("timeFrame");

			return new DateTime(time.Ticks - time.Ticks % timeFrame.Ticks);
		}

		/// <summary>The frame holding the trader's market time.</summary>
		public static Range<DateTime> GetCandleBounds(TimeSpan timeFrame, ITrader trader)
		{
			var start = GetFrameStart(trader.MarketTime, timeFrame);
			return new Range<DateTime>(start, start + timeFrame);
		}

		/// <summary>The number of frames in the range.</summary>
		public static int GetTimeFrameCount(Security security, Range<DateTime> range, TimeSpan timeFrame)
		{
			return (int)((range.Max - range.Min).Ticks / timeFrame.Ticks);
		}

		public static IEnumerable<MyTrade> Filter(this IEnumerable<MyTrade> trades, Order order)
		{
			return trades.Where(t => t.Order == order);
		}

		public static IEnumerable<MyTrade> Filter(this IEnumerable<MyTrade> trades, Security security)
		{
			return trades.Where(t => t.Order.Security == security);
		}

		public static IEnumerable<MyTrade> Filter(this IEnumerable<MyTrade> trades, Portfolio portfolio)
		{
			return trades.Where(t => t.Order.Portfolio == portfolio);
		}

		public static IEnumerable<Order> Filter(this IEnumerable<Order> orders, Security security)
		{
			return orders.Where(o => o.Security == security);
		}

		public static IEnumerable<Order> Filter(this IEnumerable<Order> orders, Portfolio portfolio)
		{
			return orders.Where(o => o.Portfolio == portfolio);
		}

		/// <summary>The net volume of the trades: buys plus, sells minus.</summary>
		public static int GetPosition(this IEnumerable<MyTrade> trades)
		{
			return trades.Sum(t => t.Order.Direction == OrderDirections.Buy ? t.Trade.Volume : -t.Trade.Volume);
		}

		/// <summary>The sum of the portfolio's positions.</summary>
		public static long GetPosition(this Portfolio portfolio)
		{
			if (portfolio == null)
				throw new ArgumentNullException("portfolio");

			return portfolio.Trader.Positions.Where(p => p.Portfolio == portfolio).Sum(p => (long)p.CurrentValue);
		}

		/// <summary>The cash flow of the trades: sells plus, buys minus.</summary>
		public static double GetPnL(this IEnumerable<MyTrade> trades)
		{
			return trades.Sum(t => (t.Order.Direction == OrderDirections.Sell ? 1 : -1) * t.Trade.Price * t.Trade.Volume);
		}

		/// <summary>The value of a position at the last price.</summary>
		public static double GetPnL(this Security security, int position)
		{
			return position * security.LastTrade.Price;
		}

		/// <summary>The value of a position at its security's last price.</summary>
		public static double GetPnL(this Position position)
		{
			return position.Security.GetPnL(position.CurrentValue);
		}

		/// <summary>The current amount less the begin amount.</summary>
		public static Currency GetPnL(this Portfolio portfolio)
		{
			return (Currency)((portfolio.CurrentAmount?.Value ?? 0) - (portfolio.BeginAmount?.Value ?? 0));
		}

		/// <summary>The fill price against the estimate; worse for the order is positive.</summary>
		public static double GetSlippage(this MyTrade trade, double estimatedPrice)
		{
			var diff = trade.Trade.Price - estimatedPrice;
			return trade.Order.Direction == OrderDirections.Buy ? diff : -diff;
		}

		/// <summary>The time from registration to acceptance.</summary>
		public static TimeSpan GetLatency(this Order order)
		{
			return order.Time - order.InitializationTime;
		}

		public static bool IsCanceled(this Order order)
		{
			return order.State == OrderStates.Done && order.Balance > 0;
		}

		public static bool IsMatched(this Order order)
		{
			return order.State == OrderStates.Done && order.Balance == 0;
		}

		public static bool IsFilledPartially(this Order order)
		{
			return order.Balance > 0 && order.Balance < order.Volume;
		}

		/// <summary>The volume-weighted price of the trades.</summary>
		public static double GetAveragePrice(this IEnumerable<MyTrade> trades)
		{
			var volume = trades.Sum(t => t.Trade.Volume);
			return volume == 0 ? 0 : trades.Sum(t => t.Trade.Price * t.Trade.Volume) / volume;
		}

		/// <summary>One side of the security's book without the balance of an own order.</summary>
		public static IEnumerable<Quote> GetFilteredQuotes(this Security security, OrderDirections side, Order exclude)
		{
			if (security == null)
				throw new ArgumentNullException("security");

			var depth = security.Trader.GetMarketDepth(security);
			var quotes = (side == OrderDirections.Buy ? depth.Bids : depth.Asks)
				.Select(q => new Quote { Price = q.Price, Volume = q.Volume, Security = q.Security, OrderDirection = q.OrderDirection })
				.ToList();

			// only an active order of this side rests in the book
			if (exclude != null && exclude.Direction == side && exclude.State == OrderStates.Active)
			{
				var own = quotes.FirstOrDefault(q => q.Price == exclude.Price);

				if (own != null)
				{
					own.Volume -= exclude.Balance;

					if (own.Volume <= 0)
						quotes.Remove(own);
				}
			}

			return quotes;
		}

		public static OrderDirections Invert(this OrderDirections direction)
		{
			return direction == OrderDirections.Buy ? OrderDirections.Sell : OrderDirections.Buy;
		}

		/// <summary>The price to trade at for a side, shifted by the offset against the side.</summary>
		public static double GetMarketPrice(this MarketDepth depth, OrderDirections side, Unit offset, MarketPriceTypes type)
		{
			if (depth == null)
				throw new ArgumentNullException("depth");

			double price;

			switch (type)
			{
				case MarketPriceTypes.Opposite:
					price = side == OrderDirections.Buy ? depth.BestAsk.Price : depth.BestBid.Price;
					break;
				case MarketPriceTypes.Following:
					price = side == OrderDirections.Buy ? depth.BestBid.Price : depth.BestAsk.Price;
					break;
				default:
					price = (depth.BestBid.Price + depth.BestAsk.Price) / 2;
					break;
			}

			if (offset == null)
				return price;

			return (double)(side == OrderDirections.Buy ? (Unit)price + offset : (Unit)price - offset);
		}
	}
}
