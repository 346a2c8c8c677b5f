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
			: this(MessageTypes.OrderRegister)
		{
		}

		/// <summary>
		/// Initializes a new instance of a message derived from <see cref="OrderRegisterMessage"/>.
		/// </summary>
		protected OrderRegisterMessage(MessageTypes type)
			: base(type)
		{
		}

		/// <summary>
		/// The security type.
		/// </summary>
		public SecurityTypes? SecurityType { get; set; }

		/// <summary>
		/// The broker code.
		/// </summary>
		public string BrokerCode { get; set; }

		/// <summary>
		/// The comment.
		/// </summary>
		public string Comment { get; set; }

		/// <summary>
		/// The expiry, or null for the session.
		/// </summary>
		public System.DateTimeOffset? TillDate { get; set; }

		/// <summary>
		/// How long the order lives.
		/// </summary>
		public TimeInForce? TimeInForce { get; set; }

		/// <summary>
		/// The order as an execution of this request.
		/// </summary>
		public ExecutionMessage ToExecutionMessage()
		{
			return new ExecutionMessage
			{
				ExecutionType = ExecutionTypes.Order,
				SecurityId = SecurityId,
				OriginalTransactionId = TransactionId,
				PortfolioName = PortfolioName,
				Side = Side,
				Price = Price,
				Volume = Volume,
				OrderType = OrderType,
				Comment = Comment,
				TimeInForce = TimeInForce,
			};
		}

		/// <summary>
		/// The registration id.
		/// </summary>
		public long TransactionId { get; set; }

		/// <summary>
		/// The security.
		/// </summary>
		public SecurityId SecurityId { get; set; }

		/// <summary>
		/// The portfolio.
		/// </summary>
		public string PortfolioName { get; set; }

		/// <summary>
		/// The side.
		/// </summary>
		public Sides Side { get; set; }

		/// <summary>
		/// The order type.
		/// </summary>
		public OrderTypes OrderType { get; set; }

		/// <summary>
		/// The price (0 for market orders).
		/// </summary>
		public decimal Price { get; set; }

		/// <summary>
		/// The volume.
		/// </summary>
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

		/// <summary>
		/// The security type.
		/// </summary>
		public SecurityTypes? SecurityType { get; set; }

		/// <summary>
		/// The broker code.
		/// </summary>
		public string BrokerCode { get; set; }

		/// <summary>
		/// The cancel as an execution of the order.
		/// </summary>
		public ExecutionMessage ToExecutionMessage()
		{
			return new ExecutionMessage
			{
				ExecutionType = ExecutionTypes.Order,
				SecurityId = SecurityId,
				OriginalTransactionId = OrderTransactionId,
				OrderId = OrderId,
				PortfolioName = PortfolioName,
			};
		}

		/// <summary>
		/// The cancel request's id.
		/// </summary>
		public long TransactionId { get; set; }

		/// <summary>
		/// The registration id of the order to cancel.
		/// </summary>
		public long OrderTransactionId { get; set; }

		/// <summary>
		/// The exchange's order id.
		/// </summary>
		public long? OrderId { get; set; }

		/// <summary>
		/// The security.
		/// </summary>
		public SecurityId SecurityId { get; set; }

		/// <summary>
		/// The portfolio.
		/// </summary>
		public string PortfolioName { get; set; }
	}
}
