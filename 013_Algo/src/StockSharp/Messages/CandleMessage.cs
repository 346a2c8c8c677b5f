namespace StockSharp.Messages
{
	using System;

	/// <summary>
	/// A candle of a security.
	/// </summary>
	public class CandleMessage : Message
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CandleMessage"/>.
		/// </summary>
		public CandleMessage()
			: base(MessageTypes.Candle)
		{
		}

		/// <summary>
		/// The security.
		/// </summary>
		public SecurityId SecurityId { get; set; }

		/// <summary>
		/// The time of the first value.
		/// </summary>
		public DateTimeOffset OpenTime { get; set; }

		/// <summary>
		/// The open price.
		/// </summary>
		public decimal OpenPrice { get; set; }

		/// <summary>
		/// The highest price.
		/// </summary>
		public decimal HighPrice { get; set; }

		/// <summary>
		/// The lowest price.
		/// </summary>
		public decimal LowPrice { get; set; }

		/// <summary>
		/// The close price.
		/// </summary>
		public decimal ClosePrice { get; set; }

		/// <summary>
		/// The volume.
		/// </summary>
		public decimal TotalVolume { get; set; }

		/// <summary>
		/// The state.
		/// </summary>
		public CandleStates State { get; set; }
	}

	/// <summary>
	/// A candle of a time frame.
	/// </summary>
	public class TimeFrameCandleMessage : CandleMessage
	{
		/// <summary>
		/// The time frame.
		/// </summary>
		public TimeSpan TimeFrame { get; set; }
	}
}
