namespace StockSharp.Algo
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using StockSharp.BusinessEntities;
	using StockSharp.Messages;

	/// <summary>
	/// Cancel and replace helpers of <see cref="Connector"/>.
	/// </summary>
	public static class ReRegisterHelper
	{
		/// <summary>
		/// Cancel, one by one, the active orders that match the filters (null matches any).
		/// </summary>
		public static void CancelOrders(this Connector connector, IEnumerable<Order> orders, bool? isStopOrder = null, Portfolio portfolio = null, Sides? direction = null, ExchangeBoard board = null)
		{
			if (connector == null)
				throw new ArgumentNullException(nameof(connector));

			var matching = orders.Where(o => o.State == OrderStates.Active
				&& (isStopOrder == null || (o.Type == OrderTypes.Conditional) == isStopOrder)
				&& (portfolio == null || o.Portfolio == portfolio)
				&& (direction == null || o.Direction == direction)
				&& (board == null || o.Security?.Board == board));

			foreach (var order in matching.ToArray())
				connector.CancelOrder(order);
		}

		/// <summary>
		/// The message that replaces the order with the new one.
		/// </summary>
		public static OrderReplaceMessage CreateReplaceMessage(this Order oldOrder, Order newOrder, SecurityId securityId)
		{
			return new OrderReplaceMessage
			{
				TransactionId = newOrder.TransactionId,
				SecurityId = securityId,
				SecurityType = newOrder.Security?.Type,
				PortfolioName = newOrder.Portfolio?.Name,
				Side = newOrder.Direction,
				OrderType = newOrder.Type,
				Price = newOrder.Price,
				Volume = newOrder.Volume,
				OldOrderId = oldOrder.Id,
				OldTransactionId = oldOrder.TransactionId,
			};
		}

		/// <summary>
		/// The message that replaces two orders with new ones.
		/// </summary>
		public static OrderPairReplaceMessage CreateReplaceMessage(this Order oldOrder1, Order newOrder1, SecurityId securityId1, Order oldOrder2, Order newOrder2, SecurityId securityId2)
		{
			return new OrderPairReplaceMessage
			{
				Message1 = oldOrder1.CreateReplaceMessage(newOrder1, securityId1),
				Message2 = oldOrder2.CreateReplaceMessage(newOrder2, securityId2),
			};
		}
	}
}
