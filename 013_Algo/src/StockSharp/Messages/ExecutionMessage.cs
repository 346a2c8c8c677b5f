namespace StockSharp.Messages
{
	using System;

	/// <summary>
	/// A tick trade, an own order's state or an own trade.
	/// </summary>
	public class ExecutionMessage : Message, IExtendableEntity
	{
		/// <inheritdoc />
		public System.Collections.Generic.IDictionary<object, object> ExtensionInfo { get; set; }

		/// <summary>
		/// Whether the trade or order is a system one.
		/// </summary>
		public bool? IsSystem { get; set; }

		/// <summary>
		/// The trade status.
		/// </summary>
		public int? TradeStatus { get; set; }

		/// <summary>
		/// The request id.
		/// </summary>
		public long TransactionId { get; set; }

		/// <summary>
		/// The order type.
		/// </summary>
		public OrderTypes? OrderType { get; set; }

		/// <summary>
		/// The comment.
		/// </summary>
		public string Comment { get; set; }

		/// <summary>
		/// The expiry.
		/// </summary>
		public DateTimeOffset? ExpiryDate { get; set; }

		/// <summary>
		/// The exchange status of the order.
		/// </summary>
		public OrderStatus? OrderStatus { get; set; }

		/// <summary>
		/// How long the order lives.
		/// </summary>
		public TimeInForce? TimeInForce { get; set; }

		/// <summary>
		/// Whether the order-log item is a cancel.
		/// </summary>
		public bool IsCancelled { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="ExecutionMessage"/>.
		/// </summary>
		public ExecutionMessage()
			: base(MessageTypes.Execution)
		{
		}

		/// <summary>
		/// What the message tells of.
		/// </summary>
		public ExecutionTypes ExecutionType { get; set; }

		/// <summary>
		/// The security.
		/// </summary>
		public SecurityId SecurityId { get; set; }

		/// <summary>
		/// The server time.
		/// </summary>
		public DateTimeOffset ServerTime { get; set; }

		/// <summary>
		/// The trade id.
		/// </summary>
		public long? TradeId { get; set; }

		/// <summary>
		/// The trade price.
		/// </summary>
		public decimal? TradePrice { get; set; }

		/// <summary>
		/// The trade or order volume.
		/// </summary>
		public decimal? Volume { get; set; }

		/// <summary>
		/// The side of the trade's initiator.
		/// </summary>
		public Sides? OriginSide { get; set; }

		/// <summary>
		/// The open interest after the trade.
		/// </summary>
		public decimal? OpenInterest { get; set; }

		/// <summary>
		/// The id of the own order's registration.
		/// </summary>
		public long OriginalTransactionId { get; set; }

		/// <summary>
		/// The exchange's order id.
		/// </summary>
		public long? OrderId { get; set; }

		/// <summary>
		/// The order's price.
		/// </summary>
		public decimal Price { get; set; }

		/// <summary>
		/// The order's side.
		/// </summary>
		public Sides Side { get; set; }

		/// <summary>
		/// The order's balance.
		/// </summary>
		public decimal? Balance { get; set; }

		/// <summary>
		/// The order's state.
		/// </summary>
		public OrderStates? OrderState { get; set; }

		/// <summary>
		/// The portfolio.
		/// </summary>
		public string PortfolioName { get; set; }

		/// <summary>
		/// The error, for a refused order.
		/// </summary>
		public Exception Error { get; set; }
	}
}
