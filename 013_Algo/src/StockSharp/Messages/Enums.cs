namespace StockSharp.Messages
{
	/// <summary>
	/// Order sides.
	/// </summary>
	public enum Sides
	{
		/// <summary>
		/// Buy.
		/// </summary>
		Buy,

		/// <summary>
		/// Sell.
		/// </summary>
		Sell,
	}

	/// <summary>
	/// Order states.
	/// </summary>
	public enum OrderStates
	{
		/// <summary>
		/// Not sent yet.
		/// </summary>
		None,

		/// <summary>
		/// Sent, no reply yet.
		/// </summary>
		Pending,

		/// <summary>
		/// Refused.
		/// </summary>
		Failed,

		/// <summary>
		/// Accepted, in the book.
		/// </summary>
		Active,

		/// <summary>
		/// Matched or cancelled.
		/// </summary>
		Done,
	}

	/// <summary>
	/// Order types.
	/// </summary>
	public enum OrderTypes
	{
		/// <summary>
		/// Limit.
		/// </summary>
		Limit,

		/// <summary>
		/// Market.
		/// </summary>
		Market,

		/// <summary>
		/// Conditional (stop).
		/// </summary>
		Conditional,
	}

	/// <summary>
	/// Security types.
	/// </summary>
	public enum SecurityTypes
	{
		/// <summary>
		/// Stock.
		/// </summary>
		Stock,

		/// <summary>
		/// Future.
		/// </summary>
		Future,

		/// <summary>
		/// Option.
		/// </summary>
		Option,

		/// <summary>
		/// Index.
		/// </summary>
		Index,

		/// <summary>
		/// Currency.
		/// </summary>
		Currency,

		/// <summary>
		/// Bond.
		/// </summary>
		Bond,

		/// <summary>
		/// Forward.
		/// </summary>
		Forward,
	}

	/// <summary>
	/// Option types.
	/// </summary>
	public enum OptionTypes
	{
		/// <summary>
		/// Call.
		/// </summary>
		Call,

		/// <summary>
		/// Put.
		/// </summary>
		Put,
	}

	/// <summary>
	/// Candle states.
	/// </summary>
	public enum CandleStates
	{
		/// <summary>
		/// Not started.
		/// </summary>
		None,

		/// <summary>
		/// Forming.
		/// </summary>
		Active,

		/// <summary>
		/// Finished.
		/// </summary>
		Finished,
	}

	/// <summary>
	/// Kinds of market data to subscribe to.
	/// </summary>
	public enum MarketDataTypes
	{
		/// <summary>
		/// Level1 values.
		/// </summary>
		Level1,

		/// <summary>
		/// Order books.
		/// </summary>
		MarketDepth,

		/// <summary>
		/// Tick trades.
		/// </summary>
		Trades,

		/// <summary>
		/// Order log.
		/// </summary>
		OrderLog,

		/// <summary>
		/// Time-frame candles.
		/// </summary>
		CandleTimeFrame,
	}

	/// <summary>
	/// Kinds of executions.
	/// </summary>
	public enum ExecutionTypes
	{
		/// <summary>
		/// A tick trade of the market.
		/// </summary>
		Tick,

		/// <summary>
		/// An own trade.
		/// </summary>
		Trade,

		/// <summary>
		/// An own order's state.
		/// </summary>
		Order,

		/// <summary>
		/// An order log entry.
		/// </summary>
		OrderLog,
	}

	/// <summary>
	/// The exchange status of an order.
	/// </summary>
	public enum OrderStatus
	{
		/// <summary>
		/// Sent to the server.
		/// </summary>
		SentToServer,

		/// <summary>
		/// Received by the server.
		/// </summary>
		ReceivedByServer,

		/// <summary>
		/// Accepted by the exchange.
		/// </summary>
		Accepted,
	}

	/// <summary>
	/// Security states.
	/// </summary>
	public enum SecurityStates
	{
		/// <summary>
		/// Trading.
		/// </summary>
		Trading,

		/// <summary>
		/// Stopped.
		/// </summary>
		Stopped,
	}

	/// <summary>
	/// Units of a value.
	/// </summary>
	public enum UnitTypes
	{
		/// <summary>
		/// An absolute amount.
		/// </summary>
		Absolute,

		/// <summary>
		/// A percent.
		/// </summary>
		Percent,

		/// <summary>
		/// A number of price steps.
		/// </summary>
		Step,
	}
}
