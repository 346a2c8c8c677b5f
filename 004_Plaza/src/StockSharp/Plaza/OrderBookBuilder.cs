namespace StockSharp.Plaza
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using StockSharp.Messages;
	using StockSharp.Plaza.Metadata;

	/// <summary>
	/// Builds order books from the rows of aggregation tables: one row per price level, keyed by
	/// its replication id. The books a table changed are handed out when the table's block ends.
	/// </summary>
	public class OrderBookBuilder
	{
		private sealed class Row
		{
			public Tuple<string, string, object> Key;
			public SecurityId SecurityId;
			public decimal Price;
			public decimal Volume;
			public Sides Side;
			public long Revision;
		}

		private sealed class TableState
		{
			public readonly Dictionary<long, Row> Rows = new Dictionary<long, Row>();
			public readonly Dictionary<Tuple<string, string, object>, Tuple<SecurityId, DateTimeOffset>> Changed = new Dictionary<Tuple<string, string, object>, Tuple<SecurityId, DateTimeOffset>>();
		}

		private readonly Dictionary<PlazaTable, TableState> _tables = new Dictionary<PlazaTable, TableState>();

		/// <summary>
		/// Initializes a new instance of the <see cref="OrderBookBuilder"/>.
		/// </summary>
		/// <param name="registry">The table registry.</param>
		public OrderBookBuilder(PlazaTableRegistry registry)
		{
			if (registry == null)
				throw new ArgumentNullException(nameof(registry));
		}

		/// <summary>
		/// Forgets all books.
		/// </summary>
		public void Reset()
		{
			lock (_tables)
				_tables.Clear();
		}

		/// <summary>
		/// Applies a row: a deleted row or a zero price or volume removes the level.
		/// </summary>
		/// <param name="table">The table.</param>
		/// <param name="record">The row.</param>
		/// <param name="securityId">Security ID.</param>
		/// <param name="price">Price.</param>
		/// <param name="volume">Volume.</param>
		/// <param name="side">Side.</param>
		/// <param name="time">Time.</param>
		/// <param name="isMicex">The row comes from a MICEX order book.</param>
		public void ProcessQuote(PlazaTable table, PlazaRecord record, SecurityId securityId, decimal price, decimal volume, Sides side, DateTimeOffset time, bool isMicex)
		{
			var key = Tuple.Create(securityId.SecurityCode, securityId.BoardCode, securityId.Native);

			lock (_tables)
			{
				var state = GetState(table);

				if (state.Rows.TryGetValue(record.ReplId, out var old))
					state.Changed[old.Key] = Tuple.Create(old.SecurityId, time);

				if (record.ReplDeleted || price == 0 || volume == 0)
					state.Rows.Remove(record.ReplId);
				else
					state.Rows[record.ReplId] = new Row { Key = key, SecurityId = securityId, Price = price, Volume = volume, Side = side, Revision = record.ReplRevision };

				state.Changed[key] = Tuple.Create(securityId, time);
			}
		}

		/// <summary>
		/// Drops all rows of the table.
		/// </summary>
		/// <param name="table">The table.</param>
		public void Flush(PlazaTable table)
		{
			Remove(table, r => true);
		}

		/// <summary>
		/// Drops the rows of the table older than the revision.
		/// </summary>
		/// <param name="table">The table.</param>
		/// <param name="revision">The revision.</param>
		public void Clear(PlazaTable table, long revision)
		{
			Remove(table, r => r.Revision < revision);
		}

		/// <summary>
		/// The books the table changed since the last call: bids from the best (highest) price, asks
		/// from the best (lowest).
		/// </summary>
		/// <param name="table">The table.</param>
		/// <returns>Security, time, bids and asks of each changed book.</returns>
		public IEnumerable<Tuple<SecurityId, DateTimeOffset, Tuple<IEnumerable<QuoteChange>, IEnumerable<QuoteChange>>>> GetChanges(PlazaTable table)
		{
			lock (_tables)
			{
				var state = GetState(table);

				var changes = state.Changed.Select(p =>
				{
					var levels = state.Rows.Values
						.Where(r => r.Key.Equals(p.Key))
						.GroupBy(r => Tuple.Create(r.Side, r.Price))
						.Select(g => new QuoteChange(g.Key.Item1, g.Key.Item2, g.Sum(r => r.Volume)))
						.ToArray();

					IEnumerable<QuoteChange> bids = levels.Where(q => q.Side == Sides.Buy).OrderByDescending(q => q.Price).ToArray();
					IEnumerable<QuoteChange> asks = levels.Where(q => q.Side == Sides.Sell).OrderBy(q => q.Price).ToArray();

					return Tuple.Create(p.Value.Item1, p.Value.Item2, Tuple.Create(bids, asks));
				}).ToArray();

				state.Changed.Clear();
				return changes;
			}
		}

		private void Remove(PlazaTable table, Func<Row, bool> filter)
		{
			lock (_tables)
			{
				var state = GetState(table);

				foreach (var pair in state.Rows.Where(p => filter(p.Value)).ToArray())
				{
					state.Rows.Remove(pair.Key);

					if (!state.Changed.ContainsKey(pair.Value.Key))
						state.Changed[pair.Value.Key] = Tuple.Create(pair.Value.SecurityId, DateTimeOffset.Now);
				}
			}
		}

		private TableState GetState(PlazaTable table)
		{
			if (!_tables.TryGetValue(table, out var state))
				_tables.Add(table, state = new TableState());

			return state;
		}
	}

	/// <summary>
	/// Builds the order book of one security from its orders log.
	/// </summary>
	public class PlazaOrderLogMarketDepthBuilder : IOrderLogMarketDepthBuilder
	{
		private readonly SortedDictionary<decimal, decimal> _bids = new SortedDictionary<decimal, decimal>();
		private readonly SortedDictionary<decimal, decimal> _asks = new SortedDictionary<decimal, decimal>();

		/// <summary>
		/// Initializes a new instance of the <see cref="PlazaOrderLogMarketDepthBuilder"/>.
		/// </summary>
		/// <param name="securityId">Security ID.</param>
		public PlazaOrderLogMarketDepthBuilder(SecurityId securityId)
		{
			Depth = new QuoteChangeMessage { SecurityId = securityId, IsSorted = true };
		}

		/// <inheritdoc />
		public QuoteChangeMessage Depth { get; private set; }

		/// <summary>
		/// A registered order adds its volume at its price; a cancelled or matched one takes it away.
		/// Non-system orders are skipped.
		/// </summary>
		/// <param name="item">The orders log item.</param>
		/// <returns><see langword="true"/> when the book changed.</returns>
		public bool Update(ExecutionMessage item)
		{
			if (item == null)
				throw new ArgumentNullException(nameof(item));

			if (item.IsSystem == false || item.Volume == null || item.Volume == 0)
				return false;

			var levels = item.Side == Sides.Buy ? _bids : _asks;
			var isAdded = item.OrderState == OrderStates.Active && !item.IsCancelled;

			levels.TryGetValue(item.Price, out var volume);
			volume += isAdded ? item.Volume.Value : -item.Volume.Value;

			if (volume > 0)
				levels[item.Price] = volume;
			else
				levels.Remove(item.Price);

			Depth.Bids = _bids.Reverse().Select(p => new QuoteChange(Sides.Buy, p.Key, p.Value)).ToArray();
			Depth.Asks = _asks.Select(p => new QuoteChange(Sides.Sell, p.Key, p.Value)).ToArray();
			Depth.ServerTime = item.ServerTime;
			return true;
		}
	}
}
