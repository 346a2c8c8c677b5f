namespace Ecng.Trading.Algo
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Ecng.ComponentModel;
	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// Вспомогательные методы для шлюзов, заявок и сделок.
	/// </summary>
	public static class TraderHelper
	{
		/// <summary>
		/// Округлить цену до кратной шагу цены инструмента.
		/// </summary>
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

		/// <summary>
		/// Попадает ли биржевое время шлюза в рабочее время; если периодов нет, то торговое время всегда.
		/// </summary>
		public static bool IsTradeTime(WorkingTime time, ITrader trader)
		{
			if (time == null)
				throw new ArgumentNullException("time");

			if (trader == null)
				throw new ArgumentNullException("trader");

			return time.Times.Count == 0 || time.Times.Any(r => r.Contains(trader.MarketTime.TimeOfDay));
		}

		/// <summary>
		/// Выбросить исключение, если заявку нельзя зарегистрировать.
		/// </summary>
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

		/// <summary>
		/// Выбросить исключение, если заявку нельзя снять.
		/// </summary>
		public static void CheckOrderForCancel(Order order)
		{
			if (order == null)
				throw new ArgumentNullException("order");

			if (order.TransactionId == 0 && order.Id == 0)
				throw new ArgumentException("The order was never registered.", "order");
		}

		/// <summary>
		/// Снять активные заявки, подходящие под все заданные фильтры.
		/// </summary>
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

		/// <summary>
		/// Начало тайм-фрейма, в который попадает время.
		/// </summary>
		public static DateTime GetFrameStart(DateTime time, TimeSpan timeFrame)
		{
			if (timeFrame <= TimeSpan.Zero)
				throw new ArgumentOutOfRangeException("timeFrame");

			return new DateTime(time.Ticks - time.Ticks % timeFrame.Ticks);
		}

		/// <summary>
		/// Тайм-фрейм, в который попадает биржевое время шлюза.
		/// </summary>
		public static Range<DateTime> GetCandleBounds(TimeSpan timeFrame, ITrader trader)
		{
			var start = GetFrameStart(trader.MarketTime, timeFrame);
			return new Range<DateTime>(start, start + timeFrame);
		}

		/// <summary>
		/// Количество тайм-фреймов в диапазоне.
		/// </summary>
		public static int GetTimeFrameCount(Security security, Range<DateTime> range, TimeSpan timeFrame)
		{
			return (int)((range.Max - range.Min).Ticks / timeFrame.Ticks);
		}

		/// <summary>
		/// Отобрать сделки заявки.
		/// </summary>
		public static IEnumerable<MyTrade> Filter(this IEnumerable<MyTrade> trades, Order order)
		{
			return trades.Where(t => t.Order == order);
		}

		/// <summary>
		/// Отобрать сделки по инструменту.
		/// </summary>
		public static IEnumerable<MyTrade> Filter(this IEnumerable<MyTrade> trades, Security security)
		{
			return trades.Where(t => t.Order.Security == security);
		}

		/// <summary>
		/// Отобрать сделки по портфелю.
		/// </summary>
		public static IEnumerable<MyTrade> Filter(this IEnumerable<MyTrade> trades, Portfolio portfolio)
		{
			return trades.Where(t => t.Order.Portfolio == portfolio);
		}

		/// <summary>
		/// Отобрать заявки по инструменту.
		/// </summary>
		public static IEnumerable<Order> Filter(this IEnumerable<Order> orders, Security security)
		{
			return orders.Where(o => o.Security == security);
		}

		/// <summary>
		/// Отобрать заявки по портфелю.
		/// </summary>
		public static IEnumerable<Order> Filter(this IEnumerable<Order> orders, Portfolio portfolio)
		{
			return orders.Where(o => o.Portfolio == portfolio);
		}

		/// <summary>
		/// Чистый объем сделок: покупки со знаком плюс, продажи со знаком минус.
		/// </summary>
		public static int GetPosition(this IEnumerable<MyTrade> trades)
		{
			return trades.Sum(t => t.Order.Direction == OrderDirections.Buy ? t.Trade.Volume : -t.Trade.Volume);
		}

		/// <summary>
		/// Сумма позиций портфеля.
		/// </summary>
		public static long GetPosition(this Portfolio portfolio)
		{
			if (portfolio == null)
				throw new ArgumentNullException("portfolio");

			return portfolio.Trader.Positions.Where(p => p.Portfolio == portfolio).Sum(p => (long)p.CurrentValue);
		}

		/// <summary>
		/// Денежный поток сделок: продажи со знаком плюс, покупки со знаком минус.
		/// </summary>
		public static double GetPnL(this IEnumerable<MyTrade> trades)
		{
			return trades.Sum(t => (t.Order.Direction == OrderDirections.Sell ? 1 : -1) * t.Trade.Price * t.Trade.Volume);
		}

		/// <summary>
		/// Стоимость позиции по цене последней сделки.
		/// </summary>
		public static double GetPnL(this Security security, int position)
		{
			return position * security.LastTrade.Price;
		}

		/// <summary>
		/// Стоимость позиции по цене последней сделки ее инструмента.
		/// </summary>
		public static double GetPnL(this Position position)
		{
			return position.Security.GetPnL(position.CurrentValue);
		}

		/// <summary>
		/// Текущая сумма за вычетом начальной.
		/// </summary>
		public static Currency GetPnL(this Portfolio portfolio)
		{
			return (Currency)((portfolio.CurrentAmount?.Value ?? 0) - (portfolio.BeginAmount?.Value ?? 0));
		}

		/// <summary>
		/// Отклонение цены исполнения от ожидаемой; худшее для заявки отклонение положительно.
		/// </summary>
		public static double GetSlippage(this MyTrade trade, double estimatedPrice)
		{
			var diff = trade.Trade.Price - estimatedPrice;
			return trade.Order.Direction == OrderDirections.Buy ? diff : -diff;
		}

		/// <summary>
		/// Время от регистрации заявки до ее принятия.
		/// </summary>
		public static TimeSpan GetLatency(this Order order)
		{
			return order.Time - order.InitializationTime;
		}

		/// <summary>
		/// Снята ли заявка: она исполнена не полностью и больше не активна.
		/// </summary>
		public static bool IsCanceled(this Order order)
		{
			return order.State == OrderStates.Done && order.Balance > 0;
		}

		/// <summary>
		/// Исполнена ли заявка полностью.
		/// </summary>
		public static bool IsMatched(this Order order)
		{
			return order.State == OrderStates.Done && order.Balance == 0;
		}

		/// <summary>
		/// Исполнена ли заявка частично.
		/// </summary>
		public static bool IsFilledPartially(this Order order)
		{
			return order.Balance > 0 && order.Balance < order.Volume;
		}

		/// <summary>
		/// Средневзвешенная по объему цена сделок.
		/// </summary>
		public static double GetAveragePrice(this IEnumerable<MyTrade> trades)
		{
			var volume = trades.Sum(t => t.Trade.Volume);
			return volume == 0 ? 0 : trades.Sum(t => t.Trade.Price * t.Trade.Volume) / volume;
		}

		/// <summary>
		/// Одна сторона стакана инструмента без остатка собственной заявки.
		/// </summary>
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

		/// <summary>
		/// Противоположное направление.
		/// </summary>
		public static OrderDirections Invert(this OrderDirections direction)
		{
			return direction == OrderDirections.Buy ? OrderDirections.Sell : OrderDirections.Buy;
		}

		/// <summary>
		/// Цена для сделки в заданную сторону, сдвинутая на отступ против этой стороны.
		/// </summary>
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
