namespace StockSharp.BusinessEntities
{
	using System;
	using System.Linq;

	/// <summary>
	/// The order book of a security.
	/// </summary>
	public class MarketDepth
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MarketDepth"/>.
		/// </summary>
		public MarketDepth(Security security)
		{
			if (security == null)
				throw new ArgumentNullException(nameof(security));

			Security = security;
		}

		/// <summary>
		/// The security.
		/// </summary>
		public Security Security { get; }

		/// <summary>
		/// The bids, best first.
		/// </summary>
		public Quote[] Bids { get; private set; } = Array.Empty<Quote>();

		/// <summary>
		/// The asks, best first.
		/// </summary>
		public Quote[] Asks { get; private set; } = Array.Empty<Quote>();

		/// <summary>
		/// The connector of the security.
		/// </summary>
		public ITrader Trader => Security.Trader;

		/// <summary>
		/// The best ask price less the best bid price; 0 when a side is empty.
		/// </summary>
		public decimal SpreadPrice => BestBid == null || BestAsk == null ? 0 : BestAsk.Price - BestBid.Price;

		/// <summary>
		/// Raised after every change of the quotes.
		/// </summary>
		public event Action QuotesChanged;

		/// <summary>
		/// The best bid, or null.
		/// </summary>
		public Quote BestBid => Bids.FirstOrDefault();

		/// <summary>
		/// The best ask, or null.
		/// </summary>
		public Quote BestAsk => Asks.FirstOrDefault();

		/// <summary>
		/// The time of the last change.
		/// </summary>
		public DateTimeOffset LastChangeTime { get; set; }

		/// <summary>
		/// Replace the quotes.
		/// </summary>
		public MarketDepth Update(Quote[] bids, Quote[] asks, DateTimeOffset time)
		{
			Bids = bids.OrderByDescending(q => q.Price).ToArray();
			Asks = asks.OrderBy(q => q.Price).ToArray();
			LastChangeTime = time;
			QuotesChanged?.Invoke();
			return this;
		}
	}
}
