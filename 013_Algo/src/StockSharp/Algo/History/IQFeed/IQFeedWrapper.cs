namespace StockSharp.Algo.History.IQFeed
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Net;
	using System.Net.Sockets;
	using System.Threading;

	using StockSharp.BusinessEntities;

	/// <summary>Kinds of IQFeed messages.</summary>
	public enum IQFeedMessageTypes
	{
		/// <summary>A lookup answer line.</summary>
		Lookup,

		/// <summary>A trade.</summary>
		Trade,

		/// <summary>A quote.</summary>
		Quote,

		/// <summary>The end of a lookup answer.</summary>
		End,
	}

	/// <summary>Fields a symbol search looks in.</summary>
	public enum IQFeedSearchField
	{
		/// <summary>The symbol.</summary>
		Symbol,
	}

	/// <summary>Filters of a symbol search.</summary>
	public enum IQFeedFilterType
	{
		/// <summary>By security type ids.</summary>
		SecurityType,
	}

	/// <summary>A line of IQConnect's protocol.</summary>
	public class IQFeedMessage
	{
		/// <summary>The kind.</summary>
		public IQFeedMessageTypes Type { get; set; }

		/// <summary>The comma-separated fields.</summary>
		public string[] Fields { get; set; }
	}

	/// <summary>A listed market: <c>id,short name,long name</c>.</summary>
	public class IQFeedMarket
	{
		/// <summary>The id.</summary>
		public int Id { get; set; }

		/// <summary>The short name.</summary>
		public string ShortName { get; set; }

		/// <summary>The long name.</summary>
		public string LongName { get; set; }
	}

	/// <summary>A security type: <c>id,short name</c>.</summary>
	public class IQFeedSecurityType
	{
		/// <summary>The id.</summary>
		public int Id { get; set; }

		/// <summary>The short name.</summary>
		public string ShortName { get; set; }
	}

	/// <summary>A symbol: <c>symbol,market id,security type id,description</c>.</summary>
	public class IQFeedSymbol
	{
		/// <summary>The symbol.</summary>
		public string Symbol { get; set; }

		/// <summary>The market id.</summary>
		public int MarketId { get; set; }

		/// <summary>The security type id.</summary>
		public int SecurityTypeId { get; set; }

		/// <summary>The description.</summary>
		public string Description { get; set; }
	}

	/// <summary>A history tick: <c>id,time,price,size</c>.</summary>
	public class IQFeedTick
	{
		/// <summary>The id.</summary>
		public long Id { get; set; }

		/// <summary>The time.</summary>
		public DateTimeOffset Time { get; set; }

		/// <summary>The price.</summary>
		public decimal Price { get; set; }

		/// <summary>The size.</summary>
		public decimal Size { get; set; }
	}

	/// <summary>A trade update: <c>T,symbol,id,time,price,size</c>.</summary>
	public class IQFeedTradeMessage : IQFeedMessage
	{
		/// <summary>The symbol.</summary>
		public string Symbol => Fields[1];

		/// <summary>The id.</summary>
		public long Id => long.Parse(Fields[2], CultureInfo.InvariantCulture);

		/// <summary>The time.</summary>
		public DateTimeOffset Time => DateTimeOffset.Parse(Fields[3], CultureInfo.InvariantCulture);

		/// <summary>The price.</summary>
		public decimal Price => decimal.Parse(Fields[4], CultureInfo.InvariantCulture);

		/// <summary>The size.</summary>
		public decimal Size => decimal.Parse(Fields[5], CultureInfo.InvariantCulture);
	}

	/// <summary>A quote update: <c>Q,symbol,side (B or S),price,size</c>; size 0 removes the level.</summary>
	public class IQFeedQuoteMessage : IQFeedMessage
	{
		/// <summary>The symbol.</summary>
		public string Symbol => Fields[1];

		/// <summary>Whether it is a bid.</summary>
		public bool IsBid => Fields[2] == "B";

		/// <summary>The price.</summary>
		public decimal Price => decimal.Parse(Fields[3], CultureInfo.InvariantCulture);

		/// <summary>The size.</summary>
		public decimal Size => decimal.Parse(Fields[4], CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// A connection to one IQConnect port: CR LF lines of comma-separated fields; lookup answers end
	/// with <c>!ENDMSG!</c>, errors start with <c>E,</c>.
	/// </summary>
	public class IQFeedWrapper
	{
		private readonly IPEndPoint _address;
		private TcpClient _client;
		private StreamWriter _writer;

		/// <summary>
		/// Initializes a new instance of the <see cref="IQFeedWrapper"/>.
		/// </summary>
		public IQFeedWrapper(IPEndPoint address)
		{
			_address = address ?? throw new ArgumentNullException(nameof(address));
		}

		/// <summary>The number of lookup requests sent.</summary>
		public int Requests { get; private set; }

		/// <summary>Whether the connection is open.</summary>
		public bool IsConnected => _client != null;

		/// <summary>Raised for received lines.</summary>
		public event Action<IEnumerable<IQFeedMessage>> NewMessages;

		/// <summary>Raised for an error line or a line that cannot be read.</summary>
		public event Action<Exception> ProcessingError;

		/// <summary>Raised when the connection breaks.</summary>
		public event Action<Exception> ConnectionError;

		/// <summary>Open the connection and start reading.</summary>
		public void Connect()
		{
			var client = new TcpClient();
			client.Connect(_address);
			_client = client;
			_writer = new StreamWriter(client.GetStream()) { NewLine = "\r\n", AutoFlush = true };
			var reader = new StreamReader(client.GetStream());
			new Thread(() => Read(client, reader)) { IsBackground = true }.Start();
		}

		/// <summary>Close the connection.</summary>
		public void Disconnect()
		{
			var client = _client;
			_client = null;
			client?.Dispose();
		}

		private void Read(TcpClient client, StreamReader reader)
		{
			try
			{
				string line;

				while ((line = reader.ReadLine()) != null)
				{
					var fields = line.Split(',');

					if (fields[0] == "E")
					{
						ProcessingError?.Invoke(new InvalidOperationException(line));
						continue;
					}

					IQFeedMessage message = fields[0] switch
					{
						"T" => new IQFeedTradeMessage { Type = IQFeedMessageTypes.Trade },
						"Q" => new IQFeedQuoteMessage { Type = IQFeedMessageTypes.Quote },
						"!ENDMSG!" => new IQFeedMessage { Type = IQFeedMessageTypes.End },
						_ => new IQFeedMessage { Type = IQFeedMessageTypes.Lookup },
					};

					message.Fields = fields;
					NewMessages?.Invoke(new[] { message });
				}
			}
			catch (Exception ex) when (_client == client)
			{
				ConnectionError?.Invoke(ex);
			}
		}

		private void Send(string line)
		{
			if (_writer == null)
				throw new InvalidOperationException("Not connected.");

			lock (_writer)
				_writer.WriteLine(line);
		}

		/// <summary>Clear the watches.</summary>
		public void Reset() => Send("S,REQUEST ALL UPDATE FIELDNAMES");

		/// <summary>Watch the symbol.</summary>
		public void RequestWatch(string symbol) => Send("w" + symbol);

		/// <summary>Stop watching the symbol.</summary>
		public void Unsubscribe(string symbol) => Send("r" + symbol);

		private void SendRequest(string line)
		{
			Send(line);
			Requests++;
		}

		/// <summary>Ask for the listed markets.</summary>
		public void RequestListedMarkets() => SendRequest("SLM");

		/// <summary>Ask for the security types.</summary>
		public void RequestSecurityTypes() => SendRequest("SST");

		/// <summary>Search symbols.</summary>
		public void RequestSymbols(IQFeedSearchField field, string text, IQFeedFilterType filterType, string[] filter)
			=> SendRequest($"SBF,{(field == IQFeedSearchField.Symbol ? "s" : "d")},{text},{(filterType == IQFeedFilterType.SecurityType ? "t" : "e")},{string.Join(" ", filter)}");

		/// <summary>Ask for the ticks of the symbol in the period.</summary>
		public void RequestTicks(string symbol, DateTime from, DateTime to)
			=> SendRequest($"HTT,{symbol},{from:yyyyMMdd HHmmss},{to:yyyyMMdd HHmmss}");
	}

	/// <summary>
	/// Synchronous lookups over an <see cref="IQFeedWrapper"/>.
	/// </summary>
	public static class IQFeedWrapperHelper
	{
		/// <summary>The items of every answer to the requests, once all have ended.</summary>
		public static IEnumerable<TResult> GetItems<TItem, TResult>(IQFeedWrapper wrapper, Action<IQFeedWrapper> request, Func<TItem, TResult> convert)
		{
			var result = new List<TResult>();
			ProcessItems<TItem>(wrapper, request, i => result.Add(convert(i)));
			return result;
		}

		/// <summary>Send the requests and pass each answer's items to the handler, returning once all have ended.</summary>
		public static void ProcessItems<TItem>(IQFeedWrapper wrapper, Action<IQFeedWrapper> request, Action<TItem> handler)
		{
			if (wrapper == null)
				throw new ArgumentNullException(nameof(wrapper));

			if (!wrapper.IsConnected)
				wrapper.Connect();

			var ends = 0;
			var expected = int.MaxValue;
			Exception error = null;
			var done = new ManualResetEventSlim();

			void OnMessages(IEnumerable<IQFeedMessage> messages)
			{
				foreach (var message in messages)
				{
					if (message.Type == IQFeedMessageTypes.End)
					{
						if (Interlocked.Increment(ref ends) >= Volatile.Read(ref expected))
							done.Set();
					}
					else if (message.Type == IQFeedMessageTypes.Lookup)
						handler(Parse<TItem>(message.Fields));
				}
			}

			void OnError(Exception ex)
			{
				error = ex;
				done.Set();
			}

			wrapper.NewMessages += OnMessages;
			wrapper.ProcessingError += OnError;
			wrapper.ConnectionError += OnError;

			try
			{
				var before = wrapper.Requests;
				request(wrapper);
				Volatile.Write(ref expected, wrapper.Requests - before);

				if (expected > 0 && Volatile.Read(ref ends) < expected)
					done.Wait();

				if (error != null)
					throw error;
			}
			finally
			{
				wrapper.NewMessages -= OnMessages;
				wrapper.ProcessingError -= OnError;
				wrapper.ConnectionError -= OnError;
			}
		}

		private static T Parse<T>(string[] f)
		{
			static int I(string s) => int.Parse(s, CultureInfo.InvariantCulture);
			static decimal D(string s) => decimal.Parse(s, CultureInfo.InvariantCulture);

			object item = typeof(T).Name switch
			{
				nameof(IQFeedMarket) => new IQFeedMarket { Id = I(f[0]), ShortName = f[1], LongName = f.ElementAtOrDefault(2) },
				nameof(IQFeedSecurityType) => new IQFeedSecurityType { Id = I(f[0]), ShortName = f[1] },
				nameof(IQFeedSymbol) => new IQFeedSymbol { Symbol = f[0], MarketId = I(f[1]), SecurityTypeId = I(f[2]), Description = f.ElementAtOrDefault(3) },
				nameof(IQFeedTick) => new IQFeedTick { Id = long.Parse(f[0], CultureInfo.InvariantCulture), Time = DateTimeOffset.Parse(f[1], CultureInfo.InvariantCulture), Price = D(f[2]), Size = D(f[3]) },
				_ => throw new NotSupportedException(typeof(T).Name),
			};

			return (T)item;
		}
	}

	/// <summary>
	/// Order books built from IQFeed quote updates.
	/// </summary>
	public class IQFeedMarketDepthBuilder
	{
		private readonly Dictionary<Security, (SortedDictionary<decimal, decimal> bids, SortedDictionary<decimal, decimal> asks)> _books = new();
		private readonly HashSet<Security> _changed = new();

		/// <summary>Apply the quote to the security's book.</summary>
		public void Update(Security security, IQFeedQuoteMessage quote)
		{
			lock (_books)
			{
				if (!_books.TryGetValue(security, out var book))
					_books.Add(security, book = (new SortedDictionary<decimal, decimal>(), new SortedDictionary<decimal, decimal>()));

				var side = quote.IsBid ? book.bids : book.asks;

				if (quote.Size == 0)
					side.Remove(quote.Price);
				else
					side[quote.Price] = quote.Size;

				_changed.Add(security);
			}
		}

		/// <summary>The books changed since the last call.</summary>
		public MarketDepth[] GetMarketDepths()
		{
			lock (_books)
			{
				var result = _changed.Select(s => new MarketDepth(s).Update(
					_books[s].bids.Select(p => new Quote { Security = s, OrderDirection = Sides.Buy, Price = p.Key, Volume = p.Value }).ToArray(),
					_books[s].asks.Select(p => new Quote { Security = s, OrderDirection = Sides.Sell, Price = p.Key, Volume = p.Value }).ToArray(),
					DateTimeOffset.Now)).ToArray();

				_changed.Clear();
				return result;
			}
		}
	}
}
