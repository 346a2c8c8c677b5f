namespace StockSharp.BusinessEntities
{
	using System;

	using StockSharp.Messages;

	/// <summary>
	/// A trade of the market.
	/// </summary>
	public class Trade
	{
		/// <summary>
		/// The trade id.
		/// </summary>
		public long Id { get; set; }

		/// <summary>
		/// The security.
		/// </summary>
		public Security Security { get; set; }

		/// <summary>
		/// The time, in the machine's offset.
		/// </summary>
		public DateTimeOffset Time { get; set; }

		/// <summary>
		/// The price.
		/// </summary>
		public decimal Price { get; set; }

		/// <summary>
		/// The volume.
		/// </summary>
		public decimal Volume { get; set; }

		/// <summary>
		/// The initiator's side.
		/// </summary>
		public Sides? OrderDirection { get; set; }

		/// <summary>
		/// The open interest after the trade.
		/// </summary>
		public decimal? OpenInterest { get; set; }

		/// <inheritdoc />
		public override string ToString() => $"{Id} {Security} {Time:HH:mm:ss.fff} {Price} {Volume}";
	}

	/// <summary>
	/// An own trade: a trade of an own order.
	/// </summary>
	public class MyTrade
	{
		/// <summary>
		/// The trade.
		/// </summary>
		public Trade Trade { get; set; }

		/// <summary>
		/// The order.
		/// </summary>
		public Order Order { get; set; }

		/// <inheritdoc />
		public override string ToString() => $"{Trade} ({Order?.TransactionId})";
	}
}
