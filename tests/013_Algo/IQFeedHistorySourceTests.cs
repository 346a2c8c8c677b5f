namespace Tests.Algo
{
	using System;
	using System.Collections;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Net;
	using System.Net.Sockets;
	using System.Threading;

	using IQConnect;

	using StockSharp.Algo.History.IQFeed;
	using StockSharp.Algo.Storages;
	using StockSharp.BusinessEntities;
	using StockSharp.Messages;

	using Xunit;

	public class IQFeedHistorySourceTests : IDisposable
	{
		/// <summary>
		/// Port order is Level1, Lookup, Level2; the host constructor and the three source
		/// addresses must use this same order.
		/// </summary>
		private readonly int[] _ports = new int[3];
		private readonly IQConnectHost _host;
		private readonly Storage _storage = new();
		private readonly IQFeedHistorySource _source;

		public IQFeedHistorySourceTests() : this(null)
		{
		}

		/// <summary>
		/// The test reading an altered data file calls this constructor with a path; the public
		/// constructor passes null.
		/// </summary>
		private IQFeedHistorySourceTests(string dataFile)
		{
			// Port 0 lets the OS pick a port, and all three listeners start before any stops, so
			// the three ports differ. Stopping them frees the ports for the host.
			var listeners = _ports.Select(_ => new TcpListener(IPAddress.Loopback, 0)).ToArray();

			for (var i = 0; i < listeners.Length; i++)
			{
				listeners[i].Start();
				_ports[i] = ((IPEndPoint)listeners[i].LocalEndpoint).Port;
			}

			foreach (var listener in listeners)
				listener.Stop();

			_host = new IQConnectHost(_ports[0], _ports[1], _ports[2], dataFile);
			_host.Start();

			_source = new IQFeedHistorySource(_storage, _storage)
			{
				Level1Address = new IPEndPoint(IPAddress.Loopback, _ports[0]),
				LookupAddress = new IPEndPoint(IPAddress.Loopback, _ports[1]),
				Level2Address = new IPEndPoint(IPAddress.Loopback, _ports[2]),
				IsDownloadSecurityFromApi = true,
			};
		}

		public void Dispose() => _host.Dispose();

		// The stored securities, exchanges and boards, in memory.
		private sealed class Storage : ISecurityStorage, IEntityRegistry, IExchangeBoardList
		{
			public readonly List<Security> Securities = new();
			public readonly List<Exchange> SavedExchanges = new();
			public readonly List<ExchangeBoard> Boards = new();

			/// <summary>
			/// Finds the property by name through reflection and compares with Equals, so boxed
			/// values match by value. It returns the first match, or null if none matches.
			/// </summary>
			public Security LoadBy(string field, object value) => Securities.FirstOrDefault(s => Equals(typeof(Security).GetProperty(field).GetValue(s), value));

			public void Save(Security security) => Securities.Add(security);

			/// <summary>
			/// Each call wraps the same SavedExchanges list, so exchanges saved through the wrapper
			/// land in that list.
			/// </summary>
			public IStorageEntityList<Exchange> Exchanges => new List(SavedExchanges);

			public IExchangeBoardList ExchangeBoards => this;

			/// <summary>
			/// Board ids are codes, so the id must be a string.
			/// </summary>
			public ExchangeBoard ReadById(object id) => Boards.FirstOrDefault(b => b.Code == (string)id);

			public void Save(ExchangeBoard entity) => Boards.Add(entity);

			public IEnumerator<ExchangeBoard> GetEnumerator() => Boards.GetEnumerator();

			IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

			private sealed class List : IStorageEntityList<Exchange>
			{
				private readonly List<Exchange> _items;

				public List(List<Exchange> items) => _items = items;

				public void Save(Exchange entity) => _items.Add(entity);

				public IEnumerator<Exchange> GetEnumerator() => _items.GetEnumerator();

				IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
			}
		}

		[Fact]
		public void ListsSecuritiesFromTheApi()
		{
			var all = _source.GetNewSecurities().OrderBy(s => s.Id).ToArray();

			// Ordering by Id puts IBM at index 1, which the next line relies on.
			Assert.Equal(new[] { "GRLD@NYSE", "IBM@NYSE", "MSFT@NYSE", "SPX.XO@CME" }, all.Select(s => s.Id));
			var ibm = all[1];
			Assert.Equal("International Business Machines", ibm.Name);
			Assert.Equal("New York Stock Exchange", ibm.Board.Exchange.EngName);
			Assert.Equal(new SecurityTypes?[] { SecurityTypes.Stock, SecurityTypes.Stock, SecurityTypes.Stock, SecurityTypes.Index }, all.Select(s => s.Type));
			// Distinct keeps first-seen order, so the four securities share exactly two boards.
			Assert.Equal(new[] { "NYSE", "CME" }, _storage.Boards.Select(b => b.Code).Distinct());
			Assert.Equal(4, _storage.Securities.Count);

			// Once the first call has saved all four, a second call filtered to stocks finds
			// nothing new.
			Assert.Empty(_source.GetNewSecurities(new[] { SecurityTypes.Stock }));
		}

		[Fact]
		public void DownloadsTheTicksOfADay()
		{
			var ibm = new Security { Id = "IBM@NYSE", Code = "IBM" };

			var trades = _source.GetTrades(ibm, new DateTime(2013, 5, 20, 14, 30, 0)).ToArray();

			Assert.Equal(new[] { 205.10m, 205.12m, 204.90m }, trades.Select(t => t.Price));
			Assert.Equal(new[] { 100m, 200m, 300m }, trades.Select(t => t.Volume));
			Assert.Equal(new DateTimeOffset(2013, 5, 20, 9, 30, 0, 125, TimeSpan.FromHours(-4)), trades[0].Time);
			Assert.All(trades, t => Assert.Same(ibm, t.Security));
			// A day with no ticks yields an empty result, while an unknown security throws.
			Assert.Empty(_source.GetTrades(ibm, new DateTime(2013, 5, 19)));
			Assert.Throws<InvalidOperationException>(() => _source.GetTrades(new Security { Id = "NONE@NYSE" }, new DateTime(2013, 5, 20)));
		}

		[Fact]
		public void ReceivesLiveTradesAndDepths()
		{
			var ibm = new Security { Id = "IBM@NYSE", Code = "IBM" };
			var trades = new ConcurrentQueue<Trade>();
			var depths = new ConcurrentQueue<MarketDepth>();
			// The events may fire off the test thread, hence the concurrent queues.
			_source.NewTrades += ts => ts.ToList().ForEach(trades.Enqueue);
			_source.MarketDepthsChanged += ds => ds.ToList().ForEach(depths.Enqueue);

			_source.RegisterTrades(ibm);
			_source.RegisterMarketDepth(ibm);
			// Unsubscribing only after three trades and three depths have arrived keeps the later
			// assertions from seeing partial data.
			Waiting.Until(() => trades.Count >= 3 && depths.Count >= 3);
			_source.UnRegisterTrades(ibm);
			_source.UnRegisterMarketDepth(ibm);

			Assert.All(trades, t => Assert.Same(ibm, t.Security));
			Assert.Equal(new[] { 205.10m, 205.12m, 204.90m }, trades.Take(3).Select(t => t.Price));
			// Live trades are stamped near the current time; the range allows a little clock skew
			// and delivery delay.
			Assert.InRange((DateTimeOffset.Now - trades.First().Time).TotalSeconds, -5, 60);
			var depth = depths.Last();
			Assert.Same(ibm, depth.Security);
			Assert.Equal(new[] { 205.05m, 205.00m }, depth.Bids.Select(q => q.Price));
			Assert.Equal(new[] { 205.15m, 205.20m }, depth.Asks.Select(q => q.Price));
			Assert.Equal(300m, depth.Asks[0].Volume);
		}

		[Fact]
		public void UnknownSecurityTypeEndsTheDownload()
		{
			var file = Path.GetTempFileName();
			// Copies the default data and appends a row whose security type the source does not
			// recognise.
			File.WriteAllLines(file, File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "iqfeed.csv")).Append("Y,4,EQUITY,Equity"));

			// The nested instance gets its own ports and host, and `using` stops that host when
			// the test ends.
			using var test = new IQFeedHistorySourceTests(file);

			Assert.Throws<ArgumentException>(() => test._source.GetNewSecurities());
			// The download fails before saving anything, so a bad row leaves storage empty.
			Assert.Empty(test._storage.Securities);
			File.Delete(file);
		}
	}
}
