namespace Ecng.Trading.BusinessEntities
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// The order book of a security: bids best (highest) first, asks best (lowest) first.
	/// </summary>
	public class MarketDepth : IEnumerable<Quote>
	{
		private readonly object _sync = new object();
		private List<Quote> _bids = new List<Quote>();
		private List<Quote> _asks = new List<Quote>();

		public MarketDepth(Security security)
		{
			if (security == null)
				throw new ArgumentNullException("security");

			Security = security;
		}

		public MarketDepth(Security security, IEnumerable<Quote> quotes)
			: this(security)
		{
			Update(quotes);
		}

		public Security Security { get; private set; }

		public DateTime LastChangeTime { get; set; }

		/// <summary>A snapshot of the bids holding the live quotes.</summary>
		public IEnumerable<Quote> Bids
		{
			get { lock (_sync) return _bids.ToArray(); }
		}

		/// <summary>A snapshot of the asks holding the live quotes.</summary>
		public IEnumerable<Quote> Asks
		{
			get { lock (_sync) return _asks.ToArray(); }
		}

		/// <summary>The best bid, or an empty quote.</summary>
		public Quote BestBid
		{
			get { lock (_sync) return _bids.FirstOrDefault() ?? new Quote { Security = Security, OrderDirection = OrderDirections.Buy }; }
		}

		/// <summary>The best ask, or an empty quote.</summary>
		public Quote BestAsk
		{
			get { lock (_sync) return _asks.FirstOrDefault() ?? new Quote { Security = Security, OrderDirection = OrderDirections.Sell }; }
		}

		public MarketDepthPair BestPair
		{
			get { return GetTopPairs(1).FirstOrDefault() ?? new MarketDepthPair(null, null); }
		}

		/// <summary>The number of levels of the longer side.</summary>
		public int Depth
		{
			get { lock (_sync) return Math.Max(_bids.Count, _asks.Count); }
		}

		/// <summary>The first levels as pairs; a shorter side gives null.</summary>
		public IEnumerable<MarketDepthPair> GetTopPairs(int depth)
		{
			lock (_sync)
			{
				return Enumerable.Range(0, Math.Min(depth, Depth))
					.Select(i => new MarketDepthPair(i < _bids.Count ? _bids[i] : null, i < _asks.Count ? _asks[i] : null))
					.ToArray();
			}
		}

		/// <summary>Replaces both sides with copies of the quotes.</summary>
		public void Update(IEnumerable<Quote> bids, IEnumerable<Quote> asks, bool isSorted)
		{
			if (bids == null)
				throw new ArgumentNullException("bids");

			if (asks == null)
				throw new ArgumentNullException("asks");

			var newBids = bids.Select(q => q.Clone()).ToList();
			var newAsks = asks.Select(q => q.Clone()).ToList();

			if (!isSorted)
			{
				newBids = newBids.OrderByDescending(q => q.Price).ToList();
				newAsks = newAsks.OrderBy(q => q.Price).ToList();
			}

			lock (_sync)
			{
				_bids = newBids;
				_asks = newAsks;
			}

			if (Security.Trader != null)
				LastChangeTime = Security.Trader.MarketTime;
		}

		/// <summary>Replaces both sides from quotes of either side.</summary>
		public void Update(IEnumerable<Quote> quotes)
		{
			if (quotes == null)
				throw new ArgumentNullException("quotes");

			var all = quotes.ToArray();
			Update(all.Where(q => q.OrderDirection == OrderDirections.Buy), all.Where(q => q.OrderDirection == OrderDirections.Sell), false);
		}

		/// <summary>Adds a level, or adds the volume to the level of that price.</summary>
		public void AddQuote(Quote quote)
		{
			if (quote == null)
				throw new ArgumentNullException("quote");

			lock (_sync)
			{
				var side = quote.OrderDirection == OrderDirections.Buy ? _bids : _asks;
				var level = side.FirstOrDefault(q => q.Price == quote.Price);

				if (level != null)
					level.Volume += quote.Volume;
				else
				{
					side.Add(quote);
					side.Sort((a, b) => quote.OrderDirection == OrderDirections.Buy ? b.Price.CompareTo(a.Price) : a.Price.CompareTo(b.Price));
				}
			}
		}

		/// <summary>Removes a level.</summary>
		public void Remove(Quote quote)
		{
			if (quote == null)
				throw new ArgumentNullException("quote");

			lock (_sync)
			{
				if (!_bids.Remove(quote))
					_asks.Remove(quote);
			}
		}

		/// <summary>Keeps the first levels of each side.</summary>
		public void Decrease(int depth)
		{
			lock (_sync)
			{
				if (_bids.Count > depth)
					_bids.RemoveRange(depth, _bids.Count - depth);

				if (_asks.Count > depth)
					_asks.RemoveRange(depth, _asks.Count - depth);
			}
		}

		/// <summary>A deep copy.</summary>
		public MarketDepth Clone()
		{
			lock (_sync)
			{
				return new MarketDepth(Security)
				{
					_bids = _bids.Select(q => q.Clone()).ToList(),
					_asks = _asks.Select(q => q.Clone()).ToList(),
					LastChangeTime = LastChangeTime,
				};
			}
		}

		public IEnumerator<Quote> GetEnumerator()
		{
			return Bids.Concat(Asks).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	/// <summary>
	/// A bid and an ask of one level; either may be null.
	/// </summary>
	public class MarketDepthPair
	{
		public MarketDepthPair(Quote bid, Quote ask)
		{
			Bid = bid;
			Ask = ask;
		}

		public Quote Bid { get; private set; }

		public Quote Ask { get; private set; }

		/// <summary>Ask less bid; 0 when a side is missing.</summary>
		public double SpreadPrice
		{
			get { return Bid == null || Ask == null ? 0 : Ask.Price - Bid.Price; }
		}
	}
}
