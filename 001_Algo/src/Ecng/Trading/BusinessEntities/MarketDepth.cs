namespace Ecng.Trading.BusinessEntities
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// Стакан инструмента: покупки от лучшей (наибольшей) цены, продажи от лучшей (наименьшей).
	/// </summary>
	public class MarketDepth : IEnumerable<Quote>
	{
		private readonly object _sync = new object();
		private List<Quote> _bids = new List<Quote>();
		private List<Quote> _asks = new List<Quote>();

		/// <summary>
		/// Создать <see cref="MarketDepth"/>.
		/// </summary>
		/// <param name="security">Инструмент.</param>
		public MarketDepth(Security security)
		{
			if (security == null)
				throw new ArgumentNullException("security");

			Security = security;
		}

		/// <summary>
		/// Создать <see cref="MarketDepth"/>.
		/// </summary>
		/// <param name="security">Инструмент.</param>
		/// <param name="quotes">Котировки обеих сторон.</param>
		public MarketDepth(Security security, IEnumerable<Quote> quotes)
			: this(security)
		{
			Update(quotes);
		}

		/// <summary>
		/// Инструмент.
		/// </summary>
		public Security Security { get; private set; }

		/// <summary>
		/// Время последнего изменения.
		/// </summary>
		public DateTime LastChangeTime { get; set; }

		/// <summary>
		/// Снимок покупок, содержащий сами котировки стакана.
		/// </summary>
		public IEnumerable<Quote> Bids
		{
			get { lock (_sync) return _bids.ToArray(); }
		}

		/// <summary>
		/// Снимок продаж, содержащий сами котировки стакана.
		/// </summary>
		public IEnumerable<Quote> Asks
		{
			get { lock (_sync) return _asks.ToArray(); }
		}

		/// <summary>
		/// Лучшая покупка или пустая котировка.
		/// </summary>
		public Quote BestBid
		{
			get { lock (_sync) return _bids.FirstOrDefault() ?? new Quote { Security = Security, OrderDirection = OrderDirections.Buy }; }
		}

		/// <summary>
		/// Лучшая продажа или пустая котировка.
		/// </summary>
		public Quote BestAsk
		{
			get { lock (_sync) return _asks.FirstOrDefault() ?? new Quote { Security = Security, OrderDirection = OrderDirections.Sell }; }
		}

		/// <summary>
		/// Лучшая пара котировок.
		/// </summary>
		public MarketDepthPair BestPair
		{
			get { return GetTopPairs(1).FirstOrDefault() ?? new MarketDepthPair(null, null); }
		}

		/// <summary>
		/// Количество уровней более длинной стороны.
		/// </summary>
		public int Depth
		{
			get { lock (_sync) return Math.Max(_bids.Count, _asks.Count); }
		}

		/// <summary>
		/// Первые уровни парами; у более короткой стороны null.
		/// </summary>
		/// <param name="depth">Количество уровней.</param>
		public IEnumerable<MarketDepthPair> GetTopPairs(int depth)
		{
			lock (_sync)
			{
				return Enumerable.Range(0, Math.Min(depth, Depth))
					.Select(i => new MarketDepthPair(i < _bids.Count ? _bids[i] : null, i < _asks.Count ? _asks[i] : null))
					.ToArray();
			}
		}

		/// <summary>
		/// Заменить обе стороны копиями котировок.
		/// </summary>
		/// <param name="bids">Котировки на покупку.</param>
		/// <param name="asks">Котировки на продажу.</param>
		/// <param name="isSorted">Котировки уже упорядочены от лучшей цены.</param>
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

		/// <summary>
		/// Заменить обе стороны котировками любой из сторон.
		/// </summary>
		/// <param name="quotes">Котировки.</param>
		public void Update(IEnumerable<Quote> quotes)
		{
			if (quotes == null)
				throw new ArgumentNullException("quotes");

			var all = quotes.ToArray();
			Update(all.Where(q => q.OrderDirection == OrderDirections.Buy), all.Where(q => q.OrderDirection == OrderDirections.Sell), false);
		}

		/// <summary>
		/// Добавить уровень или прибавить объем к уровню этой цены.
		/// </summary>
		/// <param name="quote">Котировка.</param>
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

		/// <summary>
		/// Удалить уровень.
		/// </summary>
		/// <param name="quote">Котировка.</param>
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

		/// <summary>
		/// Оставить первые уровни каждой стороны.
		/// </summary>
		/// <param name="depth">Количество уровней.</param>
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

		/// <summary>
		/// Полная копия стакана.
		/// </summary>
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

		/// <summary>
		/// Получить перечислитель котировок: сначала покупки, затем продажи.
		/// </summary>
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
	/// Покупка и продажа одного уровня; любая из них может быть null.
	/// </summary>
	public class MarketDepthPair
	{
		/// <summary>
		/// Создать <see cref="MarketDepthPair"/>.
		/// </summary>
		/// <param name="bid">Котировка на покупку.</param>
		/// <param name="ask">Котировка на продажу.</param>
		public MarketDepthPair(Quote bid, Quote ask)
		{
			Bid = bid;
			Ask = ask;
		}

		/// <summary>
		/// Котировка на покупку.
		/// </summary>
		public Quote Bid { get; private set; }

		/// <summary>
		/// Котировка на продажу.
		/// </summary>
		public Quote Ask { get; private set; }

		/// <summary>
		/// Цена продажи минус цена покупки; 0, если одной из сторон нет.
		/// </summary>
		public double SpreadPrice
		{
			get { return Bid == null || Ask == null ? 0 : Ask.Price - Bid.Price; }
		}
	}
}
