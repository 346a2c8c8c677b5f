namespace StockSharp.Messages
{
	/// <summary>
	/// Register an order.
	/// </summary>
	public class OrderRegisterMessage : Message
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="OrderRegisterMessage"/>.
		/// </summary>
		public OrderRegisterMessage()
			: base(MessageTypes.OrderRegister)
		{
		}

		/// <summary>The registration id.</summary>
		public long TransactionId { get; set; }

		/// <summary>The security.</summary>
		public SecurityId SecurityId { get; set; }

		/// <summary>The portfolio.</summary>
		public string PortfolioName { get; set; }

		/// <summary>The side.</summary>
		public Sides Side { get; set; }

		/// <summary>The order type.</summary>
		public OrderTypes OrderType { get; set; }

		/// <summary>The price (0 for market orders).</summary>
		public decimal Price { get; set; }

		/// <summary>The volume.</summary>
		public decimal Volume { get; set; }
	}

	/// <summary>
	/// Cancel an order.
	/// </summary>
	public class OrderCancelMessage : Message
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="OrderCancelMessage"/>.
		/// </summary>
		public OrderCancelMessage()
			: base(MessageTypes.OrderCancel)
		{
		}

		/// <summary>The cancel request's id.</summary>
		public long TransactionId { get; set; }

		/// <summary>The registration id of the order to cancel.</summary>
		public long OrderTransactionId { get; set; }

		/// <summary>The exchange's order id.</summary>
		public long? OrderId { get; set; }

		/// <summary>The security.</summary>
		public SecurityId SecurityId { get; set; }

		/// <summary>The portfolio.</summary>
		public string PortfolioName { get; set; }
	}
}
