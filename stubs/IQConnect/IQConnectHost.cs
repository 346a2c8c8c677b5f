// Stand-in for DTN's IQConnect client: the Level1, lookup and Level2 ports on 127.0.0.1, answering from a data file.
namespace IQConnect
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Net;
	using System.Net.Sockets;
	using System.Threading;

	/// <summary>
	/// Serves IQConnect's line protocol (CR LF lines of comma-separated fields): lookups (<c>SLM</c>, <c>SST</c>,
	/// <c>SBF</c>, <c>HTT</c>, answers ending with <c>!ENDMSG!,</c>), Level1 trade updates and Level2 market maker
	/// quotes for watched symbols (<c>wSYMBOL</c>, <c>rSYMBOL</c>).
	/// </summary>
	public sealed class IQConnectHost : IDisposable
	{
		private const string End = "!ENDMSG!,";
		private static readonly TimeZoneInfo _feedZone = TimeZoneInfo.FindSystemTimeZoneById("America/New_York");
		private static readonly string[] _allFields = { "Most Recent Trade", "Most Recent Trade Size", "Most Recent Trade Time", "Most Recent Trade Date", "TickID", "Bid", "Ask" };

		private readonly int[] _ports;
		private readonly string _dataFile;
		private readonly List<Client> _clients = new();
		private List<string[]> _records;
		private TcpListener[] _listeners;
		private long _tickId;
		private volatile bool _running;

		public IQConnectHost(int level1Port, int lookupPort, int level2Port, string dataFile = null)
		{
			_ports = new[] { level1Port, lookupPort, level2Port };
			_dataFile = dataFile ?? Path.Combine(Path.GetDirectoryName(typeof(IQConnectHost).Assembly.Location), "iqfeed.csv");
		}

		private sealed class Client
		{
			public int Port;
			public StreamWriter Writer;
			public readonly Dictionary<string, int> Watched = new();
			public string[] Fields = _allFields;

			public void Send(string line)
			{
				lock (this)
					Writer.Write(line + "\r\n");
			}
		}

		public void Start()
		{
			if (_running)
				return;

			_records = File.ReadLines(_dataFile).Where(l => l.Length > 0 && l[0] != '#').Select(l => l.Split(',')).ToList();
			_listeners = _ports.Select(p => new TcpListener(IPAddress.Loopback, p)).ToArray();
			_running = true;

			foreach (var listener in _listeners)
			{
				listener.Start();
				new Thread(() => Accept(listener)) { IsBackground = true }.Start();
			}

			new Thread(Feed) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			if (!_running)
				return;

			_running = false;

			foreach (var listener in _listeners)
				listener.Stop();

			lock (_clients)
			{
				foreach (var client in _clients)
					client.Writer.BaseStream.Dispose();

				_clients.Clear();
			}
		}

		public void Dispose() => Stop();

		private IEnumerable<string[]> Records(string kind) => _records.Where(r => r[0] == kind);

		private void Accept(TcpListener listener)
		{
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;

			try
			{
				while (_running)
				{
					var tcp = listener.AcceptTcpClient();
					var client = new Client { Port = port, Writer = new StreamWriter(tcp.GetStream()) { AutoFlush = true } };

					lock (_clients)
						_clients.Add(client);

					new Thread(() => Serve(tcp, client)) { IsBackground = true }.Start();
				}
			}
			catch (SocketException)
			{
				// the listener was stopped
			}
			catch (InvalidOperationException)
			{
				// stopped before the first accept
			}
		}

		private void Serve(TcpClient tcp, Client client)
		{
			try
			{
				using var reader = new StreamReader(tcp.GetStream());
				string line;

				while ((line = reader.ReadLine()) != null)
				{
					if (client.Port == _ports[1])
						Lookup(client, line.Split(','));
					else
						Watch(client, line);
				}
			}
			catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
			{
			}
			finally
			{
				lock (_clients)
					_clients.Remove(client);

				tcp.Dispose();
			}
		}

		private void Lookup(Client client, string[] request)
		{
			IEnumerable<string> answer;

			switch (request[0])
			{
				case "SLM":
				case "SST":
					answer = Records(request[0] == "SLM" ? "M" : "Y").Select(r => string.Join(",", r.Skip(1)) + ",");
					break;
				case "SBF" when request.Length > 4:
				{
					var column = request[1] == "s" ? 1 : 4;
					var filterColumn = request[3] == "t" ? 3 : 2;
					var filter = request[4].Split(' ');
					answer = Records("S")
						.Where(r => r[column].Contains(request[2], StringComparison.OrdinalIgnoreCase) && filter.Contains(r[filterColumn]))
						.Select(r => string.Join(",", r.Skip(1)) + ",");
					break;
				}
				case "HTT" when request.Length > 3:
				{
					if (!Records("S").Any(r => r[1] == request[1]))
					{
						answer = new[] { "E,Invalid symbol.," };
						break;
					}

					var from = DateTime.ParseExact(request[2], "yyyyMMdd HHmmss", CultureInfo.InvariantCulture);
					var to = DateTime.ParseExact(request[3], "yyyyMMdd HHmmss", CultureInfo.InvariantCulture);
					var total = 0m;
					var id = 0;
					answer = Records("K")
						.Where(r => r[1] == request[1])
						.Select(r => (record: r, time: DateTime.ParseExact(r[2], "yyyy-MM-dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture)))
						.Where(t => t.time >= from && t.time < to)
						.Select(t =>
						{
							var r = t.record;
							total += decimal.Parse(r[4], CultureInfo.InvariantCulture);
							return string.Join(",", r[2], r[3], r[4], total.ToString(CultureInfo.InvariantCulture), r[5], r[6], ++id, "C", "", "") + ",";
						})
						.ToList();
					break;
				}
				default:
					answer = new[] { "E,!SYNTAX_ERROR!," };
					break;
			}

			var lines = answer.DefaultIfEmpty("E,!NO_DATA!,").Append(End);

			foreach (var line in lines)
				client.Send(line);
		}

		private void Watch(Client client, string line)
		{
			const string select = "S,SELECT UPDATE FIELDS,";

			if (line.StartsWith(select, StringComparison.Ordinal) && client.Port == _ports[0])
			{
				client.Fields = line.Substring(select.Length).Split(',');
				client.Send("S,CURRENT UPDATE FIELDNAMES,Symbol," + string.Join(",", client.Fields));
				return;
			}

			if (line.Length < 2 || (line[0] != 'w' && line[0] != 'r'))
			{
				client.Send("E,!SYNTAX_ERROR!,");
				return;
			}

			var symbol = line.Substring(1);

			lock (client)
			{
				if (line[0] == 'r')
				{
					client.Watched.Remove(symbol);
					return;
				}

				if (!Records("S").Any(r => r[1] == symbol))
				{
					client.Send("n," + symbol);
					return;
				}

				// A watch here sends nothing at once on the Level1 port and only starts the 100 ms
				// updates. The real IQFeed Level1 port also sends the symbol's fundamental (F) and
				// summary (P) messages when a watch begins.
				client.Watched[symbol] = 0;

				if (client.Port == _ports[2])
				{
					foreach (var quote in Records("L").Where(r => r[1] == symbol))
						client.Send(Quote(quote, 0));
				}
			}
		}

		private static string Quote(string[] r, int change)
		{
			var time = TimeZoneInfo.ConvertTime(DateTimeOffset.UtcNow, _feedZone);
			var bidSize = decimal.Parse(r[5], CultureInfo.InvariantCulture) + change;
			return string.Join(",", "2", r[1], r[2], r[3], r[4], bidSize.ToString(CultureInfo.InvariantCulture), r[6],
				time.ToString("HH:mm:ss", CultureInfo.InvariantCulture), time.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), "52",
				time.ToString("HH:mm:ss", CultureInfo.InvariantCulture), "T", "T", "T") + ",";
		}

		private string Trade(string[] r, string[] fields)
		{
			var time = TimeZoneInfo.ConvertTime(DateTimeOffset.UtcNow, _feedZone);
			var values = new Dictionary<string, string>
			{
				{ "Most Recent Trade", r[3] },
				{ "Most Recent Trade Size", r[4] },
				{ "Most Recent Trade Time", time.ToString("HH:mm:ss.ffffff", CultureInfo.InvariantCulture) },
				{ "Most Recent Trade Date", time.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) },
				{ "TickID", Interlocked.Increment(ref _tickId).ToString(CultureInfo.InvariantCulture) },
				{ "Bid", r[5] },
				{ "Ask", r[6] },
			};

			return "Q," + r[1] + "," + string.Join(",", fields.Select(f => values.GetValueOrDefault(f, string.Empty))) + ",";
		}

		// Every 100 ms each watched symbol gets its next history tick as a trade (Level1) or its next market
		// maker's quote with the bid size moved (Level2).
		private void Feed()
		{
			while (_running)
			{
				Thread.Sleep(100);

				Client[] clients;

				lock (_clients)
					clients = _clients.ToArray();

				foreach (var client in clients)
				{
					try
					{
						lock (client)
						{
							foreach (var symbol in client.Watched.Keys.ToArray())
							{
								var step = client.Watched[symbol]++;
								var records = Records(client.Port == _ports[0] ? "K" : "L").Where(r => r[1] == symbol).ToArray();

								if (records.Length == 0)
									continue;

								// Each update replays the data file's next tick or market maker
								// quote for the symbol and wraps back to the first after the last.
								// It is stamped with the current New York time, and the Level2 bid
								// size only alternates between the file's value and 100 more. The
								// real IQFeed sends live exchange updates instead.
								var record = records[step % records.Length];
								client.Send(client.Port == _ports[0] ? Trade(record, client.Fields) : Quote(record, step % 2 * 100));
							}
						}
					}
					catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
					{
					}
				}
			}
		}
	}
}
