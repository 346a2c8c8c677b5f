// Stand-in for the Plaza II gateway router (the P2MQ router with its exchange behind it) on 127.0.0.1.
// It speaks the line protocol of ../P2ClientGate/Wire.cs: it serves the rows of its data file as
// replication streams and answers the order transactions by message name, keeping an order book of its
// own orders: each new or moved order goes to the orders log, matches the best opposite level of the
// aggregated book (the trade goes to the trade table) and can be cancelled. Like a live exchange's, its
// aggregated books keep changing while it runs: every second each live book row gets a new revision.
//
// Data file: one row a line, "<stream> <table> <column>=<code>:<value>…" (tab-separated, values as in
// Wire.cs); replID, replRev and replAct are numbered by the router where a line leaves them out. Lines
// starting with '#' are comments.
namespace P2Router
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Net;
	using System.Net.Sockets;
	using System.Text;
	using System.Threading;

	using P2Wire;

	using Row = System.Collections.Generic.Dictionary<string, object>;

	/// <summary>
	/// The router: a TCP listener on 127.0.0.1, one session per client connection.
	/// </summary>
	public sealed class P2RouterHost : IDisposable
	{
		private sealed class Table
		{
			public readonly List<Row> Rows = new List<Row>();
			public long Revision;
			public long LastId;
		}

		private sealed class Session
		{
			public TcpClient Client;
			public StreamWriter Writer;

			public void Send(IEnumerable<string> fields)
			{
				lock (Writer)
					Writer.WriteLine(Wire.Join(fields));
			}
		}

		private sealed class Subscription
		{
			public Session Session;
			public string Id;
			public string Stream;
			public HashSet<string> Tables;
		}

		private sealed class Order
		{
			public long Id;
			public int ExtId;
			public Row Contract;
			public bool IsBuy;
			public decimal Price;
			public int Rest;
			public string Client;
			public string Comment;
			public bool IsOption;
		}

		private const int _lifeNum = 1;
		private const string _ordersLog = "orders_log";
		private const string _books = "orders_aggr";

		private readonly object _sync = new object();
		private readonly Dictionary<string, Dictionary<string, Table>> _streams = new Dictionary<string, Dictionary<string, Table>>();
		private readonly List<Subscription> _subscriptions = new List<Subscription>();
		private readonly List<Session> _sessions = new List<Session>();
		private readonly Dictionary<long, Order> _orders = new Dictionary<long, Order>();
		private readonly TcpListener _listener;
		private readonly Timer _booksTimer;
		private long _lastOrderId = 1000;
		private long _lastDealId;

		/// <summary>
		/// The router on the port, with the rows of the data file (p2router.txt beside the program when none is given).
		/// </summary>
		public P2RouterHost(int port, string dataFile = null)
		{
			_listener = new TcpListener(IPAddress.Loopback, port);
			_booksTimer = new Timer(_ => RefreshBooks());

			foreach (var line in File.ReadAllLines(dataFile ?? Path.Combine(AppContext.BaseDirectory, "p2router.txt")))
			{
				if (line.Trim().Length == 0 || line.StartsWith("#"))
					continue;

				var fields = Wire.Split(line);
				Add(fields[0], fields[1], Wire.ParseNamed(fields, 2));
			}
		}

		public void Start()
		{
			_listener.Start();
			new Thread(Accept) { IsBackground = true, Name = "P2Router" }.Start();
			_booksTimer.Change(1000, 1000);
		}

		public void Stop()
		{
			_listener.Stop();
			_booksTimer.Dispose();

			lock (_sync)
			{
				foreach (var session in _sessions)
					session.Client.Dispose();

				_sessions.Clear();
				_subscriptions.Clear();
			}
		}

		public void Dispose() => Stop();

		private void Accept()
		{
			try
			{
				while (true)
				{
					var client = _listener.AcceptTcpClient();
					var session = new Session { Client = client, Writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" } };

					lock (_sync)
						_sessions.Add(session);

					new Thread(() => Serve(session)) { IsBackground = true, Name = "P2Router session" }.Start();
				}
			}
			catch (SocketException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
			catch (InvalidOperationException)
			{
				// stopped before the first accept
			}
		}

		private void Serve(Session session)
		{
			try
			{
				var reader = new StreamReader(session.Client.GetStream(), Encoding.UTF8);
				string line;

				while ((line = reader.ReadLine()) != null)
				{
					var fields = Wire.Split(line);

					lock (_sync)
					{
						switch (fields[0])
						{
							case "LOGIN":
								session.Send(new[] { "LOGIN", "OK" });
								break;
							case "OPEN":
								Open(session, fields);
								break;
							case "CLOSE":
								_subscriptions.RemoveAll(s => s.Session == session && s.Id == fields[1]);
								break;
							case "MSG":
								Transact(session, fields);
								break;
						}
					}
				}
			}
			catch (IOException)
			{
			}
			catch (ObjectDisposedException)
			{
			}

			lock (_sync)
			{
				_subscriptions.RemoveAll(s => s.Session == session);
				_sessions.Remove(session);
			}

			session.Client.Dispose();
		}

		private Table GetTable(string stream, string table)
		{
			if (!_streams.TryGetValue(stream, out var tables))
				_streams.Add(stream, tables = new Dictionary<string, Table>());

			if (!tables.TryGetValue(table, out var result))
				tables.Add(table, result = new Table());

			return result;
		}

		/// <summary>
		/// Numbers the row (replID when it has none, the next replRev of its table) and keeps it.
		/// </summary>
		private Row Add(string stream, string table, Row row)
		{
			var t = GetTable(stream, table);

			if (!row.ContainsKey("replID"))
				row["replID"] = ++t.LastId;

			if (!row.ContainsKey("replAct"))
				row["replAct"] = 0L;

			row["replRev"] = ++t.Revision;
			t.Rows.Add(row);
			return row;
		}

		private static IEnumerable<string> RowFields(string sid, string table, Row row)
		{
			return new[] { "ROW", sid, table }.Concat(row.Select(p => Wire.Named(p.Key, p.Value)));
		}

		/// <summary>
		/// A new life number, the rows from the revisions asked (all after a new life number), online.
		/// </summary>
		private void Open(Session session, string[] fields)
		{
			var sid = fields[1];
			var stream = fields[2];
			var isNewLife = int.Parse(fields[3], CultureInfo.InvariantCulture) != _lifeNum;
			var revisions = fields.Skip(4).Select(f => f.Split('=')).ToDictionary(p => p[0], p => isNewLife ? 0 : long.Parse(p[1], CultureInfo.InvariantCulture));

			_subscriptions.Add(new Subscription { Session = session, Id = sid, Stream = stream, Tables = new HashSet<string>(revisions.Keys) });

			if (isNewLife)
				session.Send(new[] { "LIFENUM", sid, _lifeNum.ToString(CultureInfo.InvariantCulture) });

			session.Send(new[] { "BEGIN", sid });

			foreach (var pair in revisions)
			{
				foreach (var row in GetTable(stream, pair.Key).Rows.Where(r => (long)r["replRev"] >= pair.Value))
					session.Send(RowFields(sid, pair.Key, row));
			}

			session.Send(new[] { "END", sid });
			session.Send(new[] { "ONLINE", sid });
		}

		/// <summary>
		/// Keeps the rows and sends them, in one block, to the subscribers of their stream.
		/// </summary>
		private void Publish(string stream, IEnumerable<Tuple<string, Row>> rows)
		{
			var added = rows.Select(r => Tuple.Create(r.Item1, Add(stream, r.Item1, r.Item2))).ToArray();

			foreach (var subscription in _subscriptions.Where(s => s.Stream == stream).ToArray())
			{
				subscription.Session.Send(new[] { "BEGIN", subscription.Id });

				foreach (var row in added.Where(r => subscription.Tables.Contains(r.Item1)))
					subscription.Session.Send(RowFields(subscription.Id, row.Item1, row.Item2));

				subscription.Session.Send(new[] { "END", subscription.Id });
			}
		}

		/// <summary>
		/// Sends each live row of the aggregated books again, at the time now and with a new revision, in
		/// place of its older revisions.
		/// </summary>
		private void RefreshBooks()
		{
			lock (_sync)
			{
				foreach (var stream in _streams.Where(s => s.Value.ContainsKey(_books)).ToArray())
				{
					var table = stream.Value[_books];
					var rows = table.Rows.GroupBy(r => r["replID"]).Select(g => g.Last()).Where(r => (long)r["replAct"] == 0).ToArray();
					table.Rows.Clear();

					try
					{
						Publish(stream.Key, rows.Select(r => Tuple.Create(_books, new Row(r) { ["MOMENT"] = DateTime.Now })));
					}
					catch (IOException)
					{
					}
					catch (ObjectDisposedException)
					{
					}
				}
			}
		}

		/// <summary>
		/// Deletes the rows of the table below the revision and tells its subscribers.
		/// </summary>
		public void Clear(string stream, string table, long revision)
		{
			lock (_sync)
			{
				GetTable(stream, table).Rows.RemoveAll(r => (long)r["replRev"] < revision);

				foreach (var subscription in _subscriptions.Where(s => s.Stream == stream && s.Tables.Contains(table)))
					subscription.Session.Send(new[] { "CLEAR", subscription.Id, table, revision.ToString(CultureInfo.InvariantCulture) });
			}
		}

		private IEnumerable<Row> AllRows => _streams.Values.SelectMany(s => s.Values).SelectMany(t => t.Rows);

		private static T Get<T>(Row row, string name, T defaultValue = default)
		{
			return row.TryGetValue(name, out var value) && value is T t ? t : defaultValue;
		}

		private static decimal ParsePrice(Row fields, string name)
		{
			if (!decimal.TryParse(Get<string>(fields, name), NumberStyles.Number, CultureInfo.InvariantCulture, out var price))
				throw new RouterException(34, "bad price");

			return price;
		}

		private sealed class RouterException : Exception
		{
			public RouterException(int code, string message)
				: base(message)
			{
				Code = code;
			}

			public int Code { get; }
		}

		/// <summary>
		/// A business message: the reply goes back to the session; the order changes go to the trade stream.
		/// </summary>
		private void Transact(Session session, string[] fields)
		{
			var userId = fields[1];
			var name = fields[2];
			var request = Wire.ParseNamed(fields, 3);
			var isOption = name.Contains("Option");
			var logRows = new List<Tuple<string, Row>>();
			var reply = new Row();

			try
			{
				switch (name)
				{
					case "RegisterOrderSync":
					case "RegisterOptionOrderSync":
					{
						var contract = AllRows.FirstOrDefault(r => Get<string>(r, "isin")?.Trim() == Get<string>(request, "Isin") && r.ContainsKey("isin_id"))
							?? throw new RouterException(31, "unknown instrument");

						var order = new Order
						{
							ExtId = Get<int>(request, "ExternalId"),
							Contract = contract,
							IsBuy = Get<int>(request, "Direction") == 1,
							Price = ParsePrice(request, "Price"),
							Rest = Get<int>(request, "Volume"),
							Client = Get<string>(request, "ClientCode") ?? string.Empty,
							Comment = Get<string>(request, "Comment") ?? string.Empty,
							IsOption = isOption,
						};

						reply["replID"] = Place(order, logRows);
						break;
					}

					case "DeleteOrderSync":
					case "DeleteOptionOrderSync":
					{
						var order = Find(Get<long>(request, "OrderId"));
						reply["amount"] = order.Rest;
						Cancel(order, logRows);
						break;
					}

					case "DeleteOrderGroupSync":
					case "DeleteOptionOrderGroupSync":
					{
						var isin = Get<string>(request, "Isin");
						var client = Get<string>(request, "ClientCode");
						var direction = Get<int>(request, "Direction", 3);
						var extId = Get<int>(request, "ExternalId");

						var orders = _orders.Values.Where(o => o.IsOption == isOption
							&& (isin == null || Get<string>(o.Contract, "isin")?.Trim() == isin)
							&& (client == null || o.Client == client)
							&& (direction == 3 || o.IsBuy == (direction == 1))
							&& (extId == 0 || o.ExtId == extId)).ToArray();

						foreach (var order in orders)
							Cancel(order, logRows);

						reply["num_canceled"] = orders.Length;
						break;
					}

					case "ReplaceOrderSync":
					case "ReplaceOptionOrderSync":
					{
						var first = Find(Get<long>(request, "FirstOrderId"));
						var second = Get<long>(request, "SecondOrderId") == 0 ? null : Find(Get<long>(request, "SecondOrderId"));

						reply["buy_order_id"] = Move(first, request, "First", logRows);
						reply["sell_order_id"] = second == null ? 0L : Move(second, request, "Second", logRows);
						break;
					}

					default:
						session.Send(new[] { "REPLY", userId, "3" });
						return;
				}

				reply["Result"] = 0;
				reply["ErrMessage"] = string.Empty;
			}
			catch (RouterException ex)
			{
				logRows.Clear();
				reply = new Row { ["Result"] = ex.Code, ["ErrMessage"] = ex.Message };
			}

			session.Send(new[] { "REPLY", userId, "0" }.Concat(reply.Select(p => Wire.Named(p.Key, p.Value))));

			if (logRows.Count > 0)
				Publish(isOption ? "OPTTRADE_REPL" : "FUTTRADE_REPL", logRows);
		}

		private Order Find(long orderId)
		{
			return _orders.TryGetValue(orderId, out var order) ? order : throw new RouterException(14, "order not found");
		}

		/// <summary>
		/// Checks the price limits of the contract, puts the order in the log and matches it.
		/// </summary>
		private long Place(Order order, List<Tuple<string, Row>> rows)
		{
			if (order.Rest <= 0)
				throw new RouterException(33, "bad volume");

			var contract = order.Contract;

			if (Get<sbyte>(contract, "is_limited") == 1)
			{
				var close = Get<decimal>(contract, "last_cl_quote");

				if (order.Price > close + Get<decimal>(contract, "limit_up") || order.Price < close - Get<decimal>(contract, "limit_down"))
					throw new RouterException(32, "price out of limits");
			}

			order.Id = ++_lastOrderId;
			_orders.Add(order.Id, order);
			rows.Add(LogRow(order, 1, order.Rest));
			Match(order, rows);
			return order.Id;
		}

		private void Cancel(Order order, List<Tuple<string, Row>> rows)
		{
			_orders.Remove(order.Id);
			var rest = order.Rest;
			order.Rest = 0;
			rows.Add(LogRow(order, 0, rest));
		}

		/// <summary>
		/// Cancels the order and places a new one at the leg's price and volume (the old rest when none).
		/// </summary>
		private long Move(Order old, Row request, string leg, List<Tuple<string, Row>> rows)
		{
			var price = ParsePrice(request, leg + "Price");
			var volume = Get<int>(request, leg + "Volume");
			var extId = Get<int>(request, leg + "ExternalId");

			var order = new Order
			{
				ExtId = extId == 0 ? old.ExtId : extId,
				Contract = old.Contract,
				IsBuy = old.IsBuy,
				Price = price,
				Rest = volume == 0 ? old.Rest : volume,
				Client = old.Client,
				Comment = old.Comment,
				IsOption = old.IsOption,
			};

			var id = Place(order, rows);
			Cancel(old, rows);
			return id;
		}

		/// <summary>
		/// Fills the order against the best opposite level of the aggregated book of its instrument, up
		/// to that level's volume.
		/// </summary>
		private void Match(Order order, List<Tuple<string, Row>> rows)
		{
			var isinId = Get<int>(order.Contract, "isin_id");

			var level = AllRows
				.Where(r => Get<int>(r, "ISIN_ID") == isinId && r.ContainsKey("VOLUME") && (Get<sbyte>(r, "DIR") == 1) != order.IsBuy)
				.GroupBy(r => r["replID"]).Select(g => g.Last())
				.Where(r => (long)r["replAct"] == 0 && Get<long>(r, "VOLUME") > 0)
				.OrderBy(r => order.IsBuy ? Get<decimal>(r, "PRICE") : -Get<decimal>(r, "PRICE"))
				.FirstOrDefault();

			if (level == null)
				return;

			var price = Get<decimal>(level, "PRICE");

			if (order.IsBuy ? price > order.Price : price < order.Price)
				return;

			var volume = (int)Math.Min(order.Rest, Get<long>(level, "VOLUME"));
			order.Rest -= volume;

			if (order.Rest == 0)
				_orders.Remove(order.Id);

			var log = LogRow(order, 2, volume);
			log.Item2["PRICE"] = price;
			rows.Add(log);

			rows.Add(Tuple.Create(order.IsOption ? "FORTS_OPTTRADE_REPL" : "FORTS_FUTTRADE_REPL", new Row
			{
				["id_deal"] = ++_lastDealId,
				["ID_SESS"] = Get<int>(order.Contract, "sess_id"),
				["ID_ISIN"] = isinId,
				["price"] = price,
				["amount"] = volume,
				["moment"] = DateTime.Now,
				["BUYORDERID"] = order.IsBuy ? order.Id : 0L,
				["SELLORDERID"] = order.IsBuy ? 0L : order.Id,
				["BUYORDERCODE"] = order.IsBuy ? order.ExtId : 0,
				["SELLORDERCODE"] = order.IsBuy ? 0 : order.ExtId,
				["POS"] = 0,
				["NOSYSTEM"] = (sbyte)0,
			}));
		}

		/// <summary>
		/// An orders log row: action 0 cancelled, 1 registered, 2 matched.
		/// </summary>
		private static Tuple<string, Row> LogRow(Order order, int action, int amount)
		{
			return Tuple.Create(_ordersLog, new Row
			{
				["ISIN_ID"] = Get<int>(order.Contract, "isin_id"),
				["SESS_ID"] = Get<int>(order.Contract, "sess_id"),
				["ID_ORD"] = order.Id,
				["MOMENT"] = DateTime.Now,
				["STATUS"] = 1,
				["ACTION"] = action,
				["DIR"] = (sbyte)(order.IsBuy ? 1 : 2),
				["PRICE"] = order.Price,
				["AMOUNT"] = amount,
				["AMOUNT_REST"] = order.Rest,
				["CLIENTCODE"] = order.Client,
				["COMMENT"] = order.Comment,
				["EXTID"] = order.ExtId,
				["DATEORDEREXPIRATION"] = DateTime.Today,
			});
		}
	}
}
