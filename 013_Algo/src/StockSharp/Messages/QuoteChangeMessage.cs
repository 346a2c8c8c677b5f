namespace StockSharp.Messages
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// One level of an order book.
	/// </summary>
	public class QuoteChange
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="QuoteChange"/>.
		/// </summary>
		public QuoteChange(Sides side, decimal price, decimal volume)
		{
			Side = side;
			Price = price;
			Volume = volume;
		}

		/// <summary>
		/// The side.
		/// </summary>
		public Sides Side { get; }

		/// <summary>
		/// The price.
		/// </summary>
		public decimal Price { get; }

		/// <summary>
		/// The volume.
		/// </summary>
		public decimal Volume { get; }
	}

	/// <summary>
	/// A whole order book of a security.
	/// </summary>
	public class QuoteChangeMessage : Message
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="QuoteChangeMessage"/>.
		/// </summary>
		public QuoteChangeMessage()
			: base(MessageTypes.QuoteChange)
		{
		}

		/// <summary>
		/// The security.
		/// </summary>
		public SecurityId SecurityId { get; set; }

		/// <summary>
		/// The server time.
		/// </summary>
		public DateTimeOffset ServerTime { get; set; }

		/// <summary>
		/// The bids.
		/// </summary>
		public IEnumerable<QuoteChange> Bids { get; set; } = Enumerable.Empty<QuoteChange>();

		/// <summary>
		/// The asks.
		/// </summary>
		public IEnumerable<QuoteChange> Asks { get; set; } = Enumerable.Empty<QuoteChange>();

		/// <summary>
		/// Whether bids go from best down and asks from best up already.
		/// </summary>
		public bool IsSorted { get; set; }
	}
}
