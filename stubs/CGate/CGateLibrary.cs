// Stand-in for the Plaza II CGate native library (cg_env_*, cg_conn_*, cg_lsn_*, cg_pub_*): the called
// functions, in process. A connection is a link to the gateway router stand-in (stubs/P2Router) over the
// protocol of ../P2ClientGate/Wire.cs; listener callbacks run inside ConnProcess on its caller's thread.
// The settings texts that the library gets from 004 are hidden ids, so what they would say comes from two
// settings (environment variables): CGATE_ROUTER, the router's host:port (127.0.0.1:4001 unless set), and
// CGATE_SCHEME, the scheme file of the replicated stream (the file name is the stream name), which every
// data listener replicates. The publisher of transactions and the listener of their replies name their
// reply stream in plain text ("replstream_name=…", "…(<reply stream>)").
namespace CGateLib
{
	using System;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Net.Sockets;
	using System.Runtime.InteropServices;
	using System.Threading;

	using P2Wire;

	/// <summary>The CGate functions: 0 is success, anything else an error code.</summary>
	public static class CGateLibrary
	{
		/// <summary>Internal error.</summary>
		public const uint Internal = 131072;

		/// <summary>Invalid argument.</summary>
		public const uint InvalidArgument = 131073;

		/// <summary>Time-out.</summary>
		public const uint TimeOut = 131075;

		/// <summary>Incorrect state.</summary>
		public const uint IncorrectState = 131077;

		/// <summary>States of connections, listeners and publishers.</summary>
		public const uint Closed = 0, Error = 1, Opening = 2, Active = 3;

		/// <summary>The settings: the router's address and the scheme file of the replicated stream.</summary>
		public const string RouterSetting = "CGATE_ROUTER", SchemeSetting = "CGATE_SCHEME";

		private const uint _msgOpen = 256, _msgData = 272, _msgStreamData = 288, _msgTnBegin = 512, _msgTnCommit = 528;
		private const uint _msgTimeout = 4097, _msgLifeNum = 4368, _msgClearDeleted = 4369, _msgOnline = 4370;

		/// <summary>The reply message of a transaction with the fields the router answers (typed by sample).</summary>
		private const string _reply = "reply";

		private static readonly List<KeyValuePair<string, object>> _replyFields = new List<KeyValuePair<string, object>>
		{
			new KeyValuePair<string, object>("Result", 0),
			new KeyValuePair<string, object>("ErrMessage", string.Empty),
			new KeyValuePair<string, object>("replID", 0L),
			new KeyValuePair<string, object>("amount", 0),
			new KeyValuePair<string, object>("num_canceled", 0),
			new KeyValuePair<string, object>("buy_order_id", 0L),
			new KeyValuePair<string, object>("sell_order_id", 0L),
		};

		private class Handle
		{
			public IntPtr Self;
			public uint State;
		}

		private sealed class Connection : Handle
		{
			public string Settings;
			public RouterLink Link;
			public readonly List<Listener> Listeners = new List<Listener>();
		}

		/// <summary>
		/// A data listener (the stream of the scheme file) or the reply listener of a reply stream.
		/// </summary>
		private sealed class Listener : Handle, IStreamEvents
		{
			public Connection Owner;
			public IntPtr Data;

			/// <summary>A native function uint (connection, listener, message, data).</summary>
			public IntPtr Callback;
			public string ReplStream;
			public string StreamName;
			public DataStreamCore Stream;
			public NativeScheme Scheme;
			public readonly Dictionary<string, object[]> Samples = new Dictionary<string, object[]>();

			/// <summary>
			/// Made at the first call: a column's type is that of the first row of its table that came
			/// before, else that of the scheme file.
			/// </summary>
			public NativeScheme GetScheme()
			{
				if (Scheme != null)
					return Scheme;

				if (ReplStream != null)
					return Scheme = new NativeScheme(new[] { new KeyValuePair<string, List<KeyValuePair<string, object>>>(_reply, _replyFields) });

				return Scheme = new NativeScheme(Stream.Tables.Select(t => new KeyValuePair<string, List<KeyValuePair<string, object>>>(t.Key,
					t.Value.Select((c, i) => new KeyValuePair<string, object>(c.Key, Sample(t.Key, i, c.Value))).ToList())));
			}

			private object Sample(string table, int column, string type)
			{
				if (Samples.TryGetValue(table, out var row) && row[column] != null)
					return row[column];

				return SchemeFile.Default(type) ?? (type == "time" ? (object)0UL : 0);
			}

			public unsafe void Send(uint type, IntPtr data = default, int index = 0, long value = 0, string name = null)
			{
				var namePtr = name == null ? IntPtr.Zero : Marshal.StringToHGlobalAnsi(name);
				var msg = NativeScheme.Message(type, data, index, namePtr, value);

				try
				{
					((delegate* unmanaged<IntPtr, IntPtr, IntPtr, IntPtr, uint>)Callback)(Owner.Self, Self, msg, Data);
				}
				finally
				{
					Marshal.FreeHGlobal(msg);
					Marshal.FreeHGlobal(namePtr);
				}
			}

			private void SendData(uint type, int index, IList<object> values, long value = 0, string name = null)
			{
				var data = GetScheme().Write(index, values);

				try
				{
					Send(type, data, index, value, name);
				}
				finally
				{
					Marshal.FreeHGlobal(data);
				}
			}

			/// <summary>
			/// A reply goes out as data, a gateway error (time-out, undelivered) as a time-out.
			/// </summary>
			public void Reply(long userId, Dictionary<string, object> fields, uint error)
			{
				if (State != Active || !_handles.ContainsKey(Self))
					return;

				if (error != 0 || fields == null)
					Send(_msgTimeout, value: userId);
				else
					SendData(_msgData, 0, _replyFields.Select(f => fields.TryGetValue(f.Key, out var v) ? v : null).ToList(), userId, _reply);
			}

			void IStreamEvents.Begin() => Send(_msgTnBegin);

			void IStreamEvents.End() => Send(_msgTnCommit);

			void IStreamEvents.State(int state)
			{
				if (state == Active)
					Send(_msgOnline);
			}

			void IStreamEvents.LifeNum(int lifeNum) => Send(_msgLifeNum, value: lifeNum);

			void IStreamEvents.Cleared(string table, long revision) => Send(_msgClearDeleted, index: Stream.Tables.Keys.ToList().IndexOf(table), value: revision);

			void IStreamEvents.Inserted(string table, object[] values)
			{
				if (!Samples.ContainsKey(table))
					Samples.Add(table, values);

				SendData(_msgStreamData, GetScheme().IndexOf(table), values);
			}
		}

		private sealed class Publisher : Handle
		{
			public Connection Owner;
			public string ReplStream;
			public uint Timeout;
		}

		private static readonly ConcurrentDictionary<IntPtr, Handle> _handles = new ConcurrentDictionary<IntPtr, Handle>();
		private static long _lastHandle;
		private static bool _envOpened;

		public static uint EnvOpen(string settings)
		{
			if (_envOpened)
				return IncorrectState;

			_envOpened = true;
			return 0;
		}

		public static uint EnvClose()
		{
			if (!_envOpened)
				return IncorrectState;

			_envOpened = false;
			return 0;
		}

		private static uint New(Handle handle, ref IntPtr ptr)
		{
			if (!_envOpened)
				return IncorrectState;

			ptr = handle.Self = new IntPtr(Interlocked.Increment(ref _lastHandle));
			_handles[ptr] = handle;
			return 0;
		}

		private static T Get<T>(IntPtr handle)
			where T : Handle
		{
			return _handles.TryGetValue(handle, out var h) ? h as T : null;
		}

		private static uint Destroy(IntPtr handle) => _handles.TryRemove(handle, out _) ? 0 : InvalidArgument;

		private static uint GetState(IntPtr handle, ref uint state)
		{
			if (!_handles.TryGetValue(handle, out var h))
				return InvalidArgument;

			state = h.State;
			return 0;
		}

		public static uint ConnNew(string settings, ref IntPtr conn) => New(new Connection { Settings = settings }, ref conn);

		public static uint ConnDestroy(IntPtr conn)
		{
			ConnClose(conn);
			return Destroy(conn);
		}

		/// <summary>
		/// Connects and logs in to the router of the setting; the connection is active, or in the
		/// error state when no router answers.
		/// </summary>
		public static uint ConnOpen(IntPtr conn, string settings)
		{
			var c = Get<Connection>(conn);

			if (c == null)
				return InvalidArgument;

			var address = Environment.GetEnvironmentVariable(RouterSetting) ?? "127.0.0.1:4001";
			var colon = address.LastIndexOf(':');

			try
			{
				c.Link = new RouterLink(address.Substring(0, colon), int.Parse(address.Substring(colon + 1)));
				c.Link.Login(c.Settings, string.Empty);
				c.State = Active;
				return 0;
			}
			catch (Exception ex) when (ex is SocketException || ex is TimeoutException)
			{
				c.Link?.Dispose();
				c.Link = null;
				c.State = Error;
				return Internal;
			}
		}

		/// <summary>
		/// Closes the listeners' streams and the link.
		/// </summary>
		public static uint ConnClose(IntPtr conn)
		{
			var c = Get<Connection>(conn);

			if (c == null)
				return InvalidArgument;

			lock (c.Listeners)
				c.Listeners.ForEach(l => ListenerClose(l.Self));

			c.Link?.Dispose();
			c.Link = null;
			c.State = Closed;
			return 0;
		}

		public static uint ConnGetState(IntPtr conn, ref uint state)
		{
			var c = Get<Connection>(conn);

			if (c != null && c.State == Active && !c.Link.IsOpen)
				c.State = Error;

			return GetState(conn, ref state);
		}

		/// <summary>
		/// Opens the listeners that wait for it, then handles what the router sent, waiting up to the
		/// time-out for it: the listeners' callbacks run here.
		/// </summary>
		public static uint ConnProcess(IntPtr conn, uint timeout, IntPtr reserved)
		{
			var c = Get<Connection>(conn);

			if (c == null)
				return InvalidArgument;

			if (c.State != Active)
				return IncorrectState;

			Listener[] opening;

			lock (c.Listeners)
				opening = c.Listeners.Where(l => l.State == Opening).ToArray();

			foreach (var listener in opening)
			{
				listener.State = Active;
				listener.Send(_msgOpen);
			}

			c.Link.Process(timeout);
			return 0;
		}

		/// <summary>
		/// A listener whose settings end with "(&lt;reply stream&gt;)" gets the replies of that stream;
		/// any other replicates the stream of the scheme file setting.
		/// </summary>
		public static uint ListenerNew(IntPtr conn, string settings, IntPtr callback, IntPtr data, ref IntPtr listener)
		{
			var c = Get<Connection>(conn);

			if (c == null)
				return InvalidArgument;

			var l = new Listener { Owner = c, Data = data, Callback = callback };
			var open = settings.IndexOf('(');

			if (open >= 0 && settings.EndsWith(")"))
				l.ReplStream = settings.Substring(open + 1, settings.Length - open - 2);
			else
			{
				var scheme = Environment.GetEnvironmentVariable(SchemeSetting);

				if (scheme == null || !File.Exists(scheme))
					return InvalidArgument;

				l.Stream = new DataStreamCore(l);
				l.Stream.InitFromIni(scheme);
				l.StreamName = Path.GetFileNameWithoutExtension(scheme);
			}

			lock (c.Listeners)
				c.Listeners.Add(l);

			return New(l, ref listener);
		}

		public static uint ListenerDestroy(IntPtr listener)
		{
			var l = Get<Listener>(listener);

			if (l == null)
				return InvalidArgument;

			ListenerClose(listener);

			lock (l.Owner.Listeners)
				l.Owner.Listeners.Remove(l);

			l.Scheme?.Dispose();
			return Destroy(listener);
		}

		/// <summary>
		/// A data listener asks the router for its stream anew (a new life number, all rows).
		/// </summary>
		public static uint ListenerOpen(IntPtr listener, string settings)
		{
			var l = Get<Listener>(listener);

			if (l == null)
				return InvalidArgument;

			if (l.Owner.Link == null || !l.Owner.Link.IsLoggedIn)
				return IncorrectState;

			if (l.Stream != null)
			{
				l.Stream.LifeNum = 0;
				l.Stream.Open(l.Owner.Link, l.StreamName);
			}

			l.State = Opening;
			return 0;
		}

		public static uint ListenerClose(IntPtr listener)
		{
			var l = Get<Listener>(listener);

			if (l == null)
				return InvalidArgument;

			l.Stream?.Close();
			l.State = Closed;
			return 0;
		}

		public static uint ListenerGetState(IntPtr listener, ref uint state) => GetState(listener, ref state);

		public static uint ListenerGetScheme(IntPtr listener, ref IntPtr scheme)
		{
			var l = Get<Listener>(listener);

			if (l == null)
				return InvalidArgument;

			scheme = l.GetScheme().Pointer;
			return 0;
		}

		/// <summary>
		/// Settings "replstream_name=…;timeout_msec=…": the reply stream and the time a reply may take.
		/// </summary>
		public static uint PublisherNew(IntPtr conn, string settings, ref IntPtr publisher)
		{
			var c = Get<Connection>(conn);

			if (c == null)
				return InvalidArgument;

			var options = settings.Split(';').Select(p => p.Split('=', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0].Trim(), p => p[1].Trim());

			return New(new Publisher
			{
				Owner = c,
				ReplStream = options.GetValueOrDefault("replstream_name"),
				Timeout = uint.TryParse(options.GetValueOrDefault("timeout_msec"), out var timeout) ? timeout : 5000,
			}, ref publisher);
		}

		public static uint PublisherDestroy(IntPtr publisher) => Destroy(publisher);

		public static uint PublisherOpen(IntPtr publisher, string settings)
		{
			var p = Get<Publisher>(publisher);

			if (p == null)
				return InvalidArgument;

			if (p.Owner.Link == null || !p.Owner.Link.IsLoggedIn)
				return IncorrectState;

			p.State = Active;
			return 0;
		}

		public static uint PublisherClose(IntPtr publisher)
		{
			var p = Get<Publisher>(publisher);

			if (p == null)
				return InvalidArgument;

			p.State = Closed;
			return 0;
		}

		public static uint PublisherGetState(IntPtr publisher, ref uint state) => GetState(publisher, ref state);

		public static uint PublisherGetScheme(IntPtr publisher, ref IntPtr scheme)
		{
			scheme = IntPtr.Zero;
			return _handles.ContainsKey(publisher) ? IncorrectState : InvalidArgument;
		}

		/// <summary>
		/// Sends the message to the router; its reply (or time-out) goes to the reply listener of the
		/// publisher's reply stream when the connection is processed.
		/// </summary>
		public static uint PublisherPost(IntPtr publisher, string name, long userId, IDictionary<string, object> fields)
		{
			var p = Get<Publisher>(publisher);

			if (p == null || p.State != Active || p.Owner.Link == null)
				return IncorrectState;

			Listener listener;

			lock (p.Owner.Listeners)
				listener = p.Owner.Listeners.FirstOrDefault(l => l.ReplStream != null && l.ReplStream == p.ReplStream);

			p.Owner.Link.SendMessage(userId, name, fields, p.Timeout, (reply, error) => listener?.Reply(userId, reply, error));
			return 0;
		}
	}
}
