namespace StockSharp.Messages
{
	using System;

	/// <summary>
	/// A market-data subscription (in) or its reply (out, with <see cref="Error"/> when refused).
	/// </summary>
	public partial class MarketDataMessage : Message
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MarketDataMessage"/>.
		/// </summary>
		public MarketDataMessage()
			: base(MessageTypes.MarketData)
		{
		}

		/// <summary>
		/// The security.
		/// </summary>
		public SecurityId SecurityId { get; set; }

		/// <summary>
		/// The data kind.
		/// </summary>
		public MarketDataTypes DataType { get; set; }

		/// <summary>
		/// The kind's argument (a candle's time frame).
		/// </summary>
		public object Arg { get; set; }

		/// <summary>
		/// Subscribe (true) or unsubscribe.
		/// </summary>
		public bool IsSubscribe { get; set; }

		/// <summary>
		/// The request id.
		/// </summary>
		public long TransactionId { get; set; }

		/// <summary>
		/// The id of the request a reply answers.
		/// </summary>
		public long OriginalTransactionId { get; set; }

		/// <summary>
		/// The error of a refused request.
		/// </summary>
		public Exception Error { get; set; }
	}
}
