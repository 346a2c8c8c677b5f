/*
 * Keeps per-table, per-security order book state built from replicated Plaza rows and turns it
 * into market depth snapshots. UpdateQuote and PruneStale change the stored entries and mark the
 * trader's depth for that security as changed. CollectDepths then rebuilds each marked depth from
 * its entries, returns the batch and clears the marks. Only the eight tables registered in the
 * constructor are accepted; any other table makes the dictionary lookup throw
 * KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ecng.Collections;
using Ecng.Common;

using StockSharp.Algo;
using StockSharp.BusinessEntities;
using StockSharp.Plaza;
using StockSharp.Plaza.Metadata;

internal sealed class OrderBookCache
{
	/// <summary>
	/// Holds a private clone of a security's depth plus the live order entries keyed by replication
	/// id; the clone is rebuilt from the entries, then copied into the trader's depth.
	/// </summary>
	private sealed class DepthState
	{
		private DateTime _lastChangeTime;
		private readonly MarketDepth _depth;
		private Dictionary<long, OrderEntry> _orders;

		public DepthState(MarketDepth depth)
		{
			if (depth == null)
				throw new ArgumentNullException(ResourceStrings.DecodeString(1600597895));

			SetOrders(new Dictionary<long, OrderEntry>());
			_depth = depth;

			_lastChangeTime = depth.LastChangeTime;
		}

		public Dictionary<long, OrderEntry> Orders()
		{
			return _orders;
		}

		private void SetOrders(Dictionary<long, OrderEntry> value)
		{
			_orders = value;
		}

		public void AdvanceTime(DateTime time)
		{
			// Keeps the change time increasing by at least 1 ms. With last 10:00:00.000 and time
			// 10:00:00.0004 the gap is under 1 ms, so the stored time becomes 10:00:00.001; an
			// earlier time also yields last plus 1 ms.
			_lastChangeTime = time - _lastChangeTime >= TimeSpan.FromMilliseconds(1) ? time : _lastChangeTime.AddMilliseconds(1);
		}

		public void ApplyQuotes(MarketDepth defaultDepth)
		{
			// Quotes are keyed by price, so at most one quote per price reaches the depth, the one
			// from the last entry enumerated.
			var bidsAndAsks = new Dictionary<decimal, Quote>();

			foreach (var pair in Orders())
			{
				var quote = pair.Value.Quote();
				bidsAndAsks[quote.Price] = quote;

				if (quote.Volume == 0)
					throw new InvalidOperationException(ResourceStrings.DecodeString(1600598002).Put(quote.Security));
			}

			var quotes = bidsAndAsks.Values.ToArray();

			// The clone is updated first, so the crossed-book check runs before anything reaches
			// the depth passed in.
			_depth.Update(quotes, _lastChangeTime);

			if (_depth.Bids.Length > 0 && _depth.Asks.Length > 0 && _depth.BestBid.Price >= _depth.BestAsk.Price)
				throw new InvalidOperationException(ResourceStrings.DecodeString(1600597793).Put(_depth.Security));

			// Copies the checked bids and asks into the given depth with the clone's timestamp and
			// hands the result to InitLatency.
			TraderHelper.InitLatency(defaultDepth.Update(_depth.Bids, _depth.Asks, true, _depth.LastChangeTime));
		}
	}

	private sealed class OrderEntry
	{
		private long _revision;
		private Quote _quote;

		public OrderEntry(long revision, Quote quote)
		{
			SetRevision(revision);
			SetQuote(quote);
		}

		public long Revision()
		{
			return _revision;
		}

		private void SetRevision(long value)
		{
			_revision = value;
		}

		public Quote Quote()
		{
			return _quote;
		}

		private void SetQuote(Quote value)
		{
			_quote = value;
		}
	}

	/// <summary>
	/// Per-table change set: depths holds trader depths awaiting a rebuild, statesBySecurity the
	/// entry state used to rebuild them.
	/// </summary>
	private sealed class TableState
	{
		public readonly HashSet<MarketDepth> depths = new HashSet<MarketDepth>();
		public readonly Dictionary<Security, DepthState> statesBySecurity = new Dictionary<Security, DepthState>();

		public void Reset()
		{
			depths.Clear();
			statesBySecurity.Clear();
		}
	}

	private readonly PlazaTrader _trader;
	private readonly Dictionary<PlazaTable, TableState> _tables = new Dictionary<PlazaTable, TableState>();

	public OrderBookCache(PlazaTrader registry)
	{
		if (registry == null)
			throw new ArgumentNullException(ResourceStrings.DecodeString(1600596098));

		_trader = registry;

		_tables.SafeAdd(registry.TableRegistry.Aggregation5Future);
		_tables.SafeAdd(registry.TableRegistry.Aggregation20Future);
		_tables.SafeAdd(registry.TableRegistry.Aggregation50Future);

		_tables.SafeAdd(registry.TableRegistry.Aggregation5Option);
		_tables.SafeAdd(registry.TableRegistry.Aggregation20Option);
		_tables.SafeAdd(registry.TableRegistry.Aggregation50Option);

		_tables.SafeAdd(registry.TableRegistry.McxOrderBookSpot);
		_tables.SafeAdd(registry.TableRegistry.McxOrderBookCurrency);
	}

	private TableState GetTable(PlazaTable table)
	{
		return _tables[table];
	}

	public void ResetTable(PlazaTable table)
	{
		GetTable(table).Reset();
	}

	public void UpdateQuote(PlazaTable table, PlazaRecord record, Security security, decimal price, decimal volume, OrderDirections direction, DateTime time)
	{
		var quote = new Quote
		{
			Security = security,
			Price = price,
			Volume = volume,
			OrderDirection = direction,
		};

		var depth = _trader.GetMarketDepth(security);
		var info = GetTable(table);

		// State is created lazily per security from a clone of the trader's depth, which holds the
		// rebuilt book until ApplyQuotes copies it out.
		var securityInfo = info.statesBySecurity.SafeAdd(security, sec => new DepthState(depth.Clone()));

		if (!record.ReplDeleted)
		{
			// Deleted rows, and rows with zero volume or zero price, remove the entry; this keeps
			// zero-volume quotes, which ApplyQuotes rejects, out of Orders.
			if (quote.Volume != 0 && quote.Price != 0)
				securityInfo.Orders()[record.ReplId] = new OrderEntry(record.ReplRevision, quote);
			else
				securityInfo.Orders().Remove(record.ReplId);
		}
		else
			securityInfo.Orders().Remove(record.ReplId);

		securityInfo.AdvanceTime(time);

		info.depths.Add(depth);
	}

	public void PruneStale(PlazaTable table, long revision)
	{
		var info = GetTable(table);

		foreach (var pair in info.statesBySecurity)
		{
			var security = pair.Key;
			var depth = _trader.GetMarketDepth(security);
			var securityInfo = info.statesBySecurity.SafeAdd(security, sec => new DepthState(depth.Clone()));

			// Entries with a revision below the given one were not refreshed and are dropped;
			// every security in the table is then marked changed, even if nothing was removed.
			securityInfo.Orders().RemoveWhere(o => o.Value.Revision() < revision);

			securityInfo.AdvanceTime(TraderHelper.GetMarketTime(security));
			info.depths.Add(depth);
		}
	}

	public IEnumerable<MarketDepth> CollectDepths(PlazaTable table)
	{
		var info = GetTable(table);

		foreach (var depth in info.depths)
			info.statesBySecurity[depth.Security].ApplyQuotes(depth);

		// Returns the marked depths and empties the set, so each depth comes back once per batch
		// of updates.
		return info.depths.CopyAndClear();
	}
}
