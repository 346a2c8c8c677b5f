// Stand-in for the Plaza II client gateway COM library P2ClientGate: the work shared by its two sets of
// types (P2ClientGateMTA32, P2ClientGateMTA64): the router connection with its message pump, the scheme
// file reader and the data stream (the protocol is in Wire.cs).
namespace P2Wire
{
	using System;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Net.Sockets;
	using System.Text;
	using System.Threading;

	/// <summary>
	/// One TCP connection to the router. Lines are read on a thread of its own and handled (events,
	/// replies) on the thread that calls <see cref="Process"/>.
	/// </summary>
	internal sealed class RouterLink : IDisposable
	{
		private sealed class Pending
		{
			public DateTime Deadline;
			public Action<Dictionary<string, object>, uint> Reply;
		}

		/// <summary>The error code of a reply that did not come in time.</summary>
		public const uint TimeoutError = 1;

		private readonly TcpClient _client;
		private readonly StreamWriter _writer;
		private readonly BlockingCollection<string[]> _incoming = new BlockingCollection<string[]>();
		private readonly ManualResetEventSlim _loggedIn = new ManualResetEventSlim();
		private readonly Dictionary<string, Action<string[]>> _streams = new Dictionary<string, Action<string[]>>();
		private readonly Dictionary<long, Pending> _pending = new Dictionary<long, Pending>();
		private int _lastStream;

		public RouterLink(string host, int port)
		{
			_client = new TcpClient();
			_client.Connect(host, port);

			var stream = _client.GetStream();
			_writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };

			var reader = new StreamReader(stream, Encoding.UTF8);
			new Thread(() => Read(reader)) { IsBackground = true, Name = "P2ClientGate reader" }.Start();
		}

		/// <summary>Whether the router still holds the connection.</summary>
		public bool IsOpen => !_incoming.IsAddingCompleted;

		public bool IsLoggedIn => _loggedIn.IsSet && IsOpen;

		private void Read(StreamReader reader)
		{
			try
			{
				string line;

				while ((line = reader.ReadLine()) != null)
				{
					var fields = Wire.Split(line);

					if (fields[0] == "LOGIN")
						_loggedIn.Set();
					else
						_incoming.Add(fields);
				}
			}
			catch (IOException)
			{
			}
			catch (ObjectDisposedException)
			{
			}

			_incoming.CompleteAdding();
		}

		public void Send(params string[] fields)
		{
			lock (_writer)
				_writer.WriteLine(Wire.Join(fields));
		}

		public void Login(string appName, string login)
		{
			Send("LOGIN", appName, login);

			if (!_loggedIn.Wait(TimeSpan.FromSeconds(10)))
				throw new TimeoutException("The router did not answer the login.");
		}

		public string AddStream(Action<string[]> handler)
		{
			lock (_streams)
			{
				var sid = (++_lastStream).ToString();
				_streams[sid] = handler;
				return sid;
			}
		}

		public void RemoveStream(string sid)
		{
			lock (_streams)
				_streams.Remove(sid);

			if (IsOpen)
				Send("CLOSE", sid);
		}

		/// <summary>
		/// Sends a business message; the reply (or a time-out) comes through <see cref="Process"/>.
		/// </summary>
		public void SendMessage(long userId, string name, IEnumerable<KeyValuePair<string, object>> fields, uint timeout, Action<Dictionary<string, object>, uint> reply)
		{
			lock (_pending)
				_pending[userId] = new Pending { Deadline = DateTime.UtcNow.AddMilliseconds(timeout), Reply = reply };

			Send(new[] { "MSG", userId.ToString(), name ?? string.Empty }.Concat(fields.Select(p => Wire.Named(p.Key, p.Value))).ToArray());
		}

		/// <summary>
		/// Handles the lines that came, waiting up to the time-out for the first one, then fails the
		/// replies past their time.
		/// </summary>
		public void Process(uint timeout)
		{
			if (!IsOpen)
				Thread.Sleep((int)Math.Min(timeout, 100));
			else if (_incoming.TryTake(out var fields, (int)timeout))
			{
				do
					Dispatch(fields);
				while (_incoming.TryTake(out fields));
			}

			Pending[] expired;

			lock (_pending)
			{
				var now = DateTime.UtcNow;
				var ids = _pending.Where(p => p.Value.Deadline < now || !IsOpen).Select(p => p.Key).ToArray();
				expired = ids.Select(id => _pending[id]).ToArray();

				foreach (var id in ids)
					_pending.Remove(id);
			}

			foreach (var pending in expired)
				pending.Reply(null, TimeoutError);
		}

		private void Dispatch(string[] fields)
		{
			if (fields[0] == "REPLY")
			{
				Pending pending;

				lock (_pending)
				{
					var id = long.Parse(fields[1]);

					if (_pending.TryGetValue(id, out pending))
						_pending.Remove(id);
				}

				// A reply past its time is a time-out.
				if (pending != null && pending.Deadline < DateTime.UtcNow)
					pending.Reply(null, TimeoutError);
				else
					pending?.Reply(Wire.ParseNamed(fields, 3), uint.Parse(fields[2]));

				return;
			}

			Action<string[]> handler;

			lock (_streams)
				_streams.TryGetValue(fields[1], out handler);

			handler?.Invoke(fields);
		}

		public void Dispose()
		{
			_client.Dispose();
		}
	}

	/// <summary>
	/// Reads a scheme file: per table, its columns (name and type) in order. A table section starts with
	/// "Tables = &lt;scheme&gt; &lt;table&gt;"; its columns follow on tab-indented lines "name type", the
	/// name ending at the last space (names may hold spaces), or the one before for "Precision…, Scale…".
	/// </summary>
	internal static class SchemeFile
	{
		public static Dictionary<string, List<KeyValuePair<string, string>>> Read(string path)
		{
			var tables = new Dictionary<string, List<KeyValuePair<string, string>>>();
			List<KeyValuePair<string, string>> columns = null;

			foreach (var line in File.ReadAllLines(path))
			{
				if (line.StartsWith("\t") && columns != null)
				{
					var text = line.Trim();
					var space = text.LastIndexOf(' ');

					// A decimal type reads "Precision17, Scale2".
					if (text.Substring(0, space).EndsWith(","))
						space = text.LastIndexOf(' ', space - 1);

					columns.Add(new KeyValuePair<string, string>(text.Substring(0, space), text.Substring(space + 1)));
				}
				else if (line.StartsWith("Tables") && line.Contains('='))
				{
					var value = line.Substring(line.IndexOf('=') + 1).Trim();
					var space = value.LastIndexOf(' ');
					columns = space < 0 ? null : tables[value.Substring(space + 1)] = new List<KeyValuePair<string, string>>();
				}
			}

			return tables;
		}

		/// <summary>
		/// The value of a column that a row leaves out: zero of the scheme's number types, an empty
		/// text for text types, else nothing.
		/// </summary>
		public static object Default(string type)
		{
			switch (type)
			{
				case "i1": return (sbyte)0;
				case "u1": return (byte)0;
				case "i2":
				case "i4": return 0;
				case "i8": return 0L;
				case "f8":
				case "Decimal": return 0m;
				case "String":
				case "Char": return string.Empty;
			}

			if (type.StartsWith("d") || type.StartsWith("Precision"))
				return 0m;

			if (type.StartsWith("c") && type != "c")
				return string.Empty;

			return null;
		}
	}

	/// <summary>
	/// What a data stream reports, raised as the events of its namespace's stream type.
	/// </summary>
	internal interface IStreamEvents
	{
		void Begin();
		void End();
		void State(int state);
		void LifeNum(int lifeNum);
		void Cleared(string table, long revision);
		void Inserted(string table, object[] values);
	}

	/// <summary>
	/// A data stream: opens on the router with the tables of its scheme file, the life number and the
	/// revisions set, and turns the router's lines into events.
	/// </summary>
	internal sealed class DataStreamCore
	{
		private readonly IStreamEvents _events;
		private Dictionary<string, List<KeyValuePair<string, string>>> _tables = new Dictionary<string, List<KeyValuePair<string, string>>>();
		private RouterLink _link;
		private string _sid;

		public DataStreamCore(IStreamEvents events)
		{
			_events = events;
		}

		public int State { get; private set; }
		public int LifeNum { get; set; }

		/// <summary>The tables of the scheme file with their columns (name, type), in order.</summary>
		public Dictionary<string, List<KeyValuePair<string, string>>> Tables => _tables;

		public Dictionary<string, long> Revisions { get; } = new Dictionary<string, long>();

		public void InitFromIni(string path) => _tables = SchemeFile.Read(path);

		public void Open(RouterLink link, string streamName)
		{
			if (link == null || !link.IsLoggedIn)
				throw new InvalidOperationException("The router is not connected.");

			Close();

			_link = link;
			_sid = link.AddStream(OnLine);

			SetState(2);
			link.Send(new[] { "OPEN", _sid, streamName, LifeNum.ToString() }.Concat(_tables.Keys.Select(t => t + "=" + (Revisions.TryGetValue(t, out var rev) ? rev : 0))).ToArray());
		}

		public void Close()
		{
			if (_link != null)
			{
				_link.RemoveStream(_sid);
				_link = null;
			}

			State = 0;
		}

		private void SetState(int state)
		{
			State = state;
			_events.State(state);
		}

		private void OnLine(string[] fields)
		{
			switch (fields[0])
			{
				case "LIFENUM":
					LifeNum = int.Parse(fields[2]);
					_events.LifeNum(LifeNum);
					break;
				case "BEGIN":
					_events.Begin();
					break;
				case "END":
					_events.End();
					break;
				case "CLEAR":
					_events.Cleared(fields[2], long.Parse(fields[3]));
					break;
				case "ONLINE":
					SetState(3);
					break;
				case "ROW":
				{
					if (!_tables.TryGetValue(fields[2], out var columns))
						break;

					var values = Wire.ParseNamed(fields, 3);
					_events.Inserted(fields[2], columns.Select(c => values.TryGetValue(c.Key, out var v) ? v : SchemeFile.Default(c.Value)).ToArray());
					break;
				}
			}
		}
	}
}
