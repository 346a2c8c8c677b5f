namespace StockSharp.BusinessEntities
{
	using StockSharp.Messages;

	/// <summary>
	/// A price level of an order book.
	/// </summary>
	public class Quote
	{
		/// <summary>
		/// The security.
		/// </summary>
		public Security Security { get; set; }

		/// <summary>
		/// The side.
		/// </summary>
		public Sides OrderDirection { get; set; }

		/// <summary>
		/// The price.
		/// </summary>
		public decimal Price { get; set; }

		/// <summary>
		/// The volume.
		/// </summary>
		public decimal Volume { get; set; }

		/// <inheritdoc />
		public override string ToString() => $"{OrderDirection} {Price} {Volume}";
	}
}
