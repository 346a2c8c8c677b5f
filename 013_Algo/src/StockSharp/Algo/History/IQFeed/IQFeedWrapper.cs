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

	/// <summary>
	/// Kinds of IQFeed messages.
	/// </summary>
	public enum IQFeedMessageTypes
	{
		/// <summary>
		/// A lookup answer line.
		/// </summary>
		Lookup,

		/// <summary>
		/// A trade.
		/// </summary>
		Trade,

		/// <summary>
		/// A quote.
		/// </summary>
		Quote,

		/// <summary>
		/// The end of a lookup answer.
		/// </summary>
		End,

		/// <summary>
		/// A system or time stamp line.
		/// </summary>
		System,
	}

	/// <summary>
	/// Fields a symbol search looks in.
	/// </summary>
	public enum IQFeedSearchField
	{
		/// <summary>
		/// The symbol.
		/// </summary>
		Symbol,
	}

	/// <summary>
	/// Filters of a symbol search.
	/// </summary>
	public enum IQFeedFilterType
	{
		/// <summary>
		/// By security type ids.
		/// </summary>
		SecurityType,
	}

	/// <summary>
	/// A line of IQConnect's protocol.
	/// </summary>
	public class IQFeedMessage
	{
		/// <summary>
		/// The kind.
		/// </summary>
		public IQFeedMessageTypes Type { get; set; }

		/// <summary>
		/// The comma-separated fields.
		/// </summary>
		public string[] Fields { get; set; }
	}

	/// <summary>
	/// A listed market: <c>id,short name,long name</c>.
	/// </summary>
	public class IQFeedMarket
	{
		/// <summary>
		/// The id.
		/// </summary>
		public int Id { get; set; }

		/// <summary>
		/// The short name.
		/// </summary>
		public string ShortName { get; set; }

		/// <summary>
		/// The long name.
		/// </summary>
		public string LongName { get; set; }
	}

	/// <summary>
	/// A security type: <c>id,short name</c>.
	/// </summary>
	public class IQFeedSecurityType
	{
		/// <summary>
		/// The id.
		/// </summary>
		public int Id { get; set; }

		/// <summary>
		/// The short name.
		/// </summary>
		public string ShortName { get; set; }
	}

	/// <summary>
	/// A symbol: <c>symbol,market id,security type id,description</c>.
	/// </summary>
	public class IQFeedSymbol
	{
		/// <summary>
		/// The symbol.
		/// </summary>
		public string Symbol { get; set; }

		/// <summary>
		/// The market id.
		/// </summary>
		public int MarketId { get; set; }

		/// <summary>
		/// The security type id.
		/// </summary>
		public int SecurityTypeId { get; set; }

		/// <summary>
		/// The description.
		/// </summary>
		public string Description { get; set; }
	}

	/// <summary>
	/// A history tick: <c>time,last,last size,total volume,bid,ask,tick id,…</c>.
	/// </summary>
	public class IQFeedTick
	{
		/// <summary>
		/// The id.
		/// </summary>
		public long Id { get; set; }

		/// <summary>
		/// The time.
		/// </summary>
		public DateTimeOffset Time { get; set; }

		/// <summary>
		/// The price.
		/// </summary>
		public decimal Price { get; set; }

		/// <summary>
		/// The size.
		/// </summary>
		public decimal Size { get; set; }
	}

	/// <summary>
	/// A Level1 update with the fields <see cref="IQFeedWrapper.Reset"/> selects:
	/// <c>Q,symbol,most recent trade,its size,its time,its date,tick id</c>.
	/// </summary>
	public class IQFeedTradeMessage : IQFeedMessage
	{
		/// <summary>
		/// The symbol.
		/// </summary>
		public string Symbol => Fields[1];

		/// <summary>
		/// The id.
		/// </summary>
		public long Id => long.Parse(Fields[6], CultureInfo.InvariantCulture);

		/// <summary>
		/// The time.
		/// </summary>
		public DateTimeOffset Time => IQFeedWrapper.ToFeedTime(Fields[5] + " " + Fields[4], "MM/dd/yyyy HH:mm:ss.ffffff");

		/// <summary>
		/// The price.
		/// </summary>
		public decimal Price => decimal.Parse(Fields[2], CultureInfo.InvariantCulture);

		/// <summary>
		/// The size.
		/// </summary>
		public decimal Size => decimal.Parse(Fields[3], CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// A Level2 market maker's quote: <c>2,symbol,MMID,bid,ask,bid size,ask size,…</c> (<c>Z,…</c> for the summary).
	/// </summary>
	public class IQFeedQuoteMessage : IQFeedMessage
	{
		/// <summary>
		/// The symbol.
		/// </summary>
		public string Symbol => Fields[1];

		/// <summary>
		/// The market maker.
		/// </summary>
		public string MarketMaker => Fields[2];

		/// <summary>
		/// The bid price.
		/// </summary>
		public decimal Bid => decimal.Parse(Fields[3], CultureInfo.InvariantCulture);

		/// <summary>
		/// The ask price.
		/// </summary>
		public decimal Ask => decimal.Parse(Fields[4], CultureInfo.InvariantCulture);

		/// <summary>
		/// The bid size.
		/// </summary>
		public decimal BidSize => decimal.Parse(Fields[5], CultureInfo.InvariantCulture);

		/// <summary>
		/// The ask size.
		/// </summary>
		public decimal AskSize => decimal.Parse(Fields[6], CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// A connection to one IQConnect port: CR LF lines of comma-separated fields; lookup answers end
	/// with <c>!ENDMSG!</c>, errors start with <c>E,</c> (<c>E,!NO_DATA!</c> is an empty answer), an
	/// unknown watched symbol is answered with <c>n,symbol</c>.
	/// </summary>
	public class IQFeedWrapper
	{
		private static readonly TimeZoneInfo _feedZone = TimeZoneInfo.FindSystemTimeZoneById("America/New_York");
		private readonly IPEndPoint _address;
		private TcpClient _client;
		private StreamWriter _writer;

		/// <summary>
		/// Initializes a new instance of the <see cref="IQFeedWrapper"/>.
		/// </summary>
		public IQFeedWrapper(IPEndPoint address)
		{
			if (address == null)
				throw new ArgumentNullException(nameof(address));

			_address = address;
		}

		/// <summary>
		/// The number of lookup requests sent.
		/// </summary>
		public int Requests { get; private set; }

		/// <summary>
		/// Whether the connection is open.
		/// </summary>
		public bool IsConnected => _client != null;

		/// <summary>
		/// Raised for received lines.
		/// </summary>
		public event Action<IEnumerable<IQFeedMessage>> NewMessages;

		/// <summary>
		/// Raised for an error line, a line that cannot be read or a handler's error.
		/// </summary>
		public event Action<Exception> ProcessingError;

		/// <summary>
		/// Raised when the connection breaks.
		/// </summary>
		public event Action<Exception> ConnectionError;

		/// <summary>
		/// The feed's time (US Eastern) of the text.
		/// </summary>
		public static DateTimeOffset ToFeedTime(string text, string format)
		{
			var time = DateTime.ParseExact(text, format, CultureInfo.InvariantCulture);
			return new DateTimeOffset(time, _feedZone.GetUtcOffset(time));
		}

		/// <summary>
		/// Open the connection and start reading.
		/// </summary>
		public void Connect()
		{
			var client = new TcpClient();
			client.Connect(_address);
			_client = client;
			_writer = new StreamWriter(client.GetStream()) { NewLine = "\r\n", AutoFlush = true };
			var reader = new StreamReader(client.GetStream());
			new Thread(() => Read(client, reader)) { IsBackground = true }.Start();
		}

		/// <summary>
		/// Close the connection.
		/// </summary>
		public void Disconnect()
		{
			var client = _client;
			_client = null;
			client?.Dispose();
		}

		private void Read(TcpClient client, StreamReader reader)
		{
			string line;

			try
			{
				while ((line = reader.ReadLine()) != null)
					Process(line);

				throw new IOException("The connection was closed.");
			}
			catch (Exception ex)
			{
				if (_client == client)
					Raise(ConnectionError, ex);
			}
		}

		private void Process(string line)
		{
			try
			{
				var fields = line.Split(',');

				if (fields[0] == "E" && fields.ElementAtOrDefault(1) == "!NO_DATA!")
					return;

				if (fields[0] == "E" || fields[0] == "n")
					throw new InvalidOperationException(line);

				// A lookup connection's lines are answers; the streaming ports' lines start with their kind.
				IQFeedMessage message = fields[0] switch
				{
					"!ENDMSG!" => new IQFeedMessage { Type = IQFeedMessageTypes.End },
					_ when Requests > 0 => new IQFeedMessage { Type = IQFeedMessageTypes.Lookup },
					"Q" => new IQFeedTradeMessage { Type = IQFeedMessageTypes.Trade },
					"2" or "Z" => new IQFeedQuoteMessage { Type = IQFeedMessageTypes.Quote },
					_ => new IQFeedMessage { Type = IQFeedMessageTypes.System },
				};

				message.Fields = fields;
				NewMessages?.Invoke(new[] { message });
			}
			catch (Exception ex)
			{
				Raise(ProcessingError, ex);
			}
		}

		private static void Raise(Action<Exception> handler, Exception error)
		{
			// The handlers run on the reading thread, where an exception would end the process.
			try
			{
				handler?.Invoke(error);
			}
			catch (Exception)
			{
			}
		}

		private void Send(string line)
		{
			if (_writer == null)
				throw new InvalidOperationException("Not connected.");

			lock (_writer)
				_writer.WriteLine(line);
		}

		/// <summary>
		/// Select the Level1 update fields that <see cref="IQFeedTradeMessage"/> reads.
		/// </summary>
		public void Reset() => Send("S,SELECT UPDATE FIELDS,Most Recent Trade,Most Recent Trade Size,Most Recent Trade Time,Most Recent Trade Date,TickID");

		/// <summary>
		/// Watch the symbol.
		/// </summary>
		public void RequestWatch(string symbol) => Send("w" + symbol);

		/// <summary>
		/// Stop watching the symbol.
		/// </summary>
		public void Unsubscribe(string symbol) => Send("r" + symbol);

		private void SendRequest(string line)
		{
			// Counted before it is sent, so that the answer's lines are read as lookup answers.
			Requests++;
			Send(line);
		}

		/// <summary>
		/// Ask for the listed markets.
		/// </summary>
		public void RequestListedMarkets() => SendRequest("SLM");

		/// <summary>
		/// Ask for the security types.
		/// </summary>
		public void RequestSecurityTypes() => SendRequest("SST");

		/// <summary>
		/// Search symbols.
		/// </summary>
		public void RequestSymbols(IQFeedSearchField field, string text, IQFeedFilterType filterType, string[] filter)
			=> SendRequest($"SBF,{(field == IQFeedSearchField.Symbol ? "s" : "d")},{text},{(filterType == IQFeedFilterType.SecurityType ? "t" : "e")},{string.Join(" ", filter)}");

		/// <summary>
		/// Ask for the ticks of the symbol in the period (the feed's time).
		/// </summary>
		public void RequestTicks(string symbol, DateTime from, DateTime to)
			=> SendRequest(string.Format(CultureInfo.InvariantCulture, "HTT,{0},{1:yyyyMMdd HHmmss},{2:yyyyMMdd HHmmss}", symbol, from, to));
	}

	/// <summary>
	/// Synchronous lookups over an <see cref="IQFeedWrapper"/>.
	/// </summary>
	public static class IQFeedWrapperHelper
	{
		/// <summary>
		/// The items of every answer to the requests, once all have ended.
		/// </summary>
		public static IEnumerable<TResult> GetItems<TItem, TResult>(IQFeedWrapper wrapper, Action<IQFeedWrapper> request, Func<TItem, TResult> convert)
		{
			var result = new List<TResult>();
			ProcessItems<TItem>(wrapper, request, i => result.Add(convert(i)));
			return result;
		}

		/// <summary>
		/// Send the requests and pass each answer's items to the handler, returning once all have ended.
		/// </summary>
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
				nameof(IQFeedMarket) => new IQFeedMarket { Id = I(f[0]), ShortName = f[1], LongName = f[2] },
				nameof(IQFeedSecurityType) => new IQFeedSecurityType { Id = I(f[0]), ShortName = f[1] },
				nameof(IQFeedSymbol) => new IQFeedSymbol { Symbol = f[0], MarketId = I(f[1]), SecurityTypeId = I(f[2]), Description = f[3] },
				nameof(IQFeedTick) => new IQFeedTick { Id = long.Parse(f[6], CultureInfo.InvariantCulture), Time = IQFeedWrapper.ToFeedTime(f[0], "yyyy-MM-dd HH:mm:ss.ffffff"), Price = D(f[1]), Size = D(f[2]) },
				_ => throw new NotSupportedException(typeof(T).Name),
			};

			return (T)item;
		}
	}

	/// <summary>
	/// Order books built from the market makers' Level2 quotes: each market maker's last quote
	/// stands, and the sizes at one price add up.
	/// </summary>
	public class IQFeedMarketDepthBuilder
	{
		private readonly Dictionary<Security, Dictionary<string, IQFeedQuoteMessage>> _books = new Dictionary<Security, Dictionary<string, IQFeedQuoteMessage>>();
		private readonly HashSet<Security> _changed = new HashSet<Security>();

		/// <summary>
		/// Apply the quote to the security's book.
		/// </summary>
		public void Update(Security security, IQFeedQuoteMessage quote)
		{
			lock (_books)
			{
				if (!_books.TryGetValue(security, out var book))
					_books.Add(security, book = new Dictionary<string, IQFeedQuoteMessage>());

				book[quote.MarketMaker] = quote;
				_changed.Add(security);
			}
		}

		/// <summary>
		/// The books changed since the last call.
		/// </summary>
		public MarketDepth[] GetMarketDepths()
		{
			static Quote[] Side(Security s, IEnumerable<IQFeedQuoteMessage> quotes, Sides side, Func<IQFeedQuoteMessage, decimal> price, Func<IQFeedQuoteMessage, decimal> size)
				=> quotes.Where(q => size(q) > 0).GroupBy(price).Select(g => new Quote { Security = s, OrderDirection = side, Price = g.Key, Volume = g.Sum(size) }).ToArray();

			lock (_books)
			{
				var result = _changed.Select(s => new MarketDepth(s).Update(
					Side(s, _books[s].Values, Sides.Buy, q => q.Bid, q => q.BidSize),
					Side(s, _books[s].Values, Sides.Sell, q => q.Ask, q => q.AskSize),
					DateTimeOffset.Now)).ToArray();

				_changed.Clear();
				return result;
			}
		}
	}
}
