namespace StockSharp.BusinessEntities
{
	using System;
	using System.Collections.Generic;

	using StockSharp.Messages;

	/// <summary>
	/// A traded security.
	/// </summary>
	public class Security
	{
		/// <summary>
		/// The id, <c>CODE@BOARD</c>.
		/// </summary>
		public string Id { get; set; }

		/// <summary>
		/// The code.
		/// </summary>
		public string Code { get; set; }

		/// <summary>
		/// The name.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// The class (a board's section) of the security.
		/// </summary>
		public string Class { get; set; }

		/// <summary>
		/// Extra values kept with the security.
		/// </summary>
		public IDictionary<object, object> ExtensionInfo { get; set; } = new Dictionary<object, object>();

		/// <summary>
		/// The board.
		/// </summary>
		public ExchangeBoard Board { get; set; }

		/// <summary>
		/// The type.
		/// </summary>
		public SecurityTypes? Type { get; set; }

		/// <summary>
		/// The best bid, or null when the side is empty.
		/// </summary>
		public Quote BestBid { get; set; }

		/// <summary>
		/// The best ask, or null when the side is empty.
		/// </summary>
		public Quote BestAsk { get; set; }

		/// <summary>
		/// The number of bids.
		/// </summary>
		public int? BidsCount { get; set; }

		/// <summary>
		/// The number of asks.
		/// </summary>
		public int? AsksCount { get; set; }

		/// <summary>
		/// The last trade.
		/// </summary>
		public Trade LastTrade { get; set; }

		/// <summary>
		/// The open interest.
		/// </summary>
		public decimal? OpenInterest { get; set; }

		/// <summary>
		/// The connector the security came from.
		/// </summary>
		public ITrader Trader { get; set; }

		/// <summary>
		/// The price step.
		/// </summary>
		public decimal MinStepSize { get; set; }

		/// <summary>
		/// The price of one price step.
		/// </summary>
		public decimal MinStepPrice { get; set; }

		/// <summary>
		/// The option strike.
		/// </summary>
		public decimal Strike { get; set; }

		/// <summary>
		/// The option type.
		/// </summary>
		public OptionTypes? OptionType { get; set; }

		/// <summary>
		/// The expiry date.
		/// </summary>
		public DateTimeOffset? ExpiryDate { get; set; }

		/// <summary>
		/// The volatility, in percent.
		/// </summary>
		public decimal Volatility { get; set; }

		/// <summary>
		/// The theoretical price.
		/// </summary>
		public decimal TheorPrice { get; set; }

		/// <summary>
		/// The id of the underlying security.
		/// </summary>
		public string UnderlyingSecurityId { get; set; }

		/// <inheritdoc />
		public override string ToString() => Id;
	}
}
