namespace StockSharp.Algo
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using StockSharp.BusinessEntities;
	using StockSharp.Messages;

	/// <summary>
	/// Helpers on orders, own trades and portfolios.
	/// </summary>
	public static class TraderHelper
	{
		/// <summary>
		/// Whether the order is active and partly matched.
		/// </summary>
		public static bool IsFilledPartially(this Order order) => CheckOrder(order).State == OrderStates.Active && order.Balance > 0 && order.Balance < order.Volume;

		/// <summary>
		/// Whether the order is done with volume left (cancelled).
		/// </summary>
		public static bool IsCanceled(this Order order) => CheckOrder(order).State == OrderStates.Done && order.Balance > 0;

		/// <summary>
		/// Whether the order is done with nothing left (fully matched).
		/// </summary>
		public static bool IsMatched(this Order order) => CheckOrder(order).State == OrderStates.Done && order.Balance == 0;

		/// <summary>
		/// The matched volume of the order, negative for a sell.
		/// </summary>
		public static decimal GetPosition(this Order order)
		{
			var matched = CheckOrder(order).Volume - order.Balance;
			return order.Direction == Sides.Buy ? matched : -matched;
		}

		/// <summary>
		/// The net volume of the own trades (buys less sells).
		/// </summary>
		public static decimal GetPosition(this IEnumerable<MyTrade> trades)
		{
			if (trades == null)
				throw new ArgumentNullException(nameof(trades));

			return trades.Sum(t => t.Order.Direction == Sides.Buy ? t.Trade.Volume : -t.Trade.Volume);
		}

		/// <summary>
		/// The portfolio's current value less its value at the start.
		/// </summary>
		public static decimal GetPosition(this Portfolio portfolio)
		{
			if (portfolio == null)
				throw new ArgumentNullException(nameof(portfolio));

			return portfolio.CurrentValue - portfolio.BeginValue;
		}

		/// <summary>
		/// The own trades of orders in the security.
		/// </summary>
		public static IEnumerable<MyTrade> Filter(this IEnumerable<MyTrade> trades, Security security)
		{
			if (trades == null)
				throw new ArgumentNullException(nameof(trades));

			if (security == null)
				throw new ArgumentNullException(nameof(security));

			return trades.Where(t => t.Order.Security == security);
		}

		/// <summary>
		/// The volume-weighted price of the order's own trades on the connector; null without trades.
		/// </summary>
		public static decimal? GetAveragePrice(this Order order, Connector connector)
		{
			if (connector == null)
				throw new ArgumentNullException(nameof(connector));

			var trades = connector.MyTrades.Where(t => t.Order == CheckOrder(order)).ToArray();
			var volume = trades.Sum(t => t.Trade.Volume);
			return volume == 0 ? null : trades.Sum(t => t.Trade.Price * t.Trade.Volume) / volume;
		}

		private static Order CheckOrder(Order order)
		{
			if (order == null)
				throw new ArgumentNullException(nameof(order));

			return order;
		}
	}

	/// <summary>
	/// States of a strategy's run.
	/// </summary>
	public enum ProcessStates
	{
		/// <summary>
		/// Stopped.
		/// </summary>
		Stopped,

		/// <summary>
		/// Stopping.
		/// </summary>
		Stopping,

		/// <summary>
		/// Started.
		/// </summary>
		Started,
	}

	/// <summary>
	/// Ids of securities, <c>CODE@BOARD</c>.
	/// </summary>
	public static class SecurityIdGenerator
	{
		/// <summary>
		/// The id of the code on the board (the class is not part of it).
		/// </summary>
		public static string GenerateId(string code, string @class, ExchangeBoard board)
		{
			if (code == null)
				throw new ArgumentNullException(nameof(code));

			if (board == null)
				throw new ArgumentNullException(nameof(board));

			return code + "@" + board.Code;
		}

		/// <summary>
		/// The code and the board code of the id.
		/// </summary>
		public static Tuple<string, string> GetInfo(string id)
		{
			if (id == null)
				throw new ArgumentNullException(nameof(id));

			var idx = id.LastIndexOf('@');
			return idx < 0 ? Tuple.Create(id, string.Empty) : Tuple.Create(id.Substring(0, idx), id.Substring(idx + 1));
		}
	}
}
