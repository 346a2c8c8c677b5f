// Stand-in for the Plaza II client gateway COM library P2ClientGate: the called types, over loopback TCP to the router.
// Like the library's two interop assemblies, it is compiled twice: as P2ClientGateMTA64 (P2ClientGate.csproj) and as P2ClientGateMTA32 (MTA32/P2ClientGateMTA32.csproj).
#if MTA32
namespace P2ClientGateMTA32
#else
namespace P2ClientGateMTA64
#endif
{
	using System;
	using System.Collections.Generic;
	using System.Net.Sockets;

	/// <summary>Connection status flags.</summary>
	[Flags]
	public enum TConnectionStatus : uint
	{
		CS_CONNECTION_DISCONNECTED = 1,
		CS_CONNECTION_CONNECTED = 2,
		CS_CONNECTION_INVALID = 4,
		CS_CONNECTION_BUSY = 8,
		CS_ROUTER_DISCONNECTED = 0x10000,
		CS_ROUTER_RECONNECTING = 0x20000,
		CS_ROUTER_CONNECTED = 0x40000,
		CS_ROUTER_LOGINFAILED = 0x80000,
		CS_ROUTER_NOCONNECT = 0x100000,
	}

	/// <summary>Data stream states.</summary>
	public enum TDataStreamState
	{
		DS_STATE_CLOSE = 0,
		DS_STATE_LOCAL_SNAPSHOT = 1,
		DS_STATE_REMOTE_SNAPSHOT = 2,
		DS_STATE_ONLINE = 3,
		DS_STATE_CLOSE_COMPLETE = 4,
		DS_STATE_REOPEN = 5,
		DS_STATE_ERROR = 6,
	}

	/// <summary>Replication request types.</summary>
	public enum TRequestType
	{
		RT_LOCAL = 0,
		RT_COMBINED_SNAPSHOT = 1,
		RT_REMOTE_SNAPSHOT = 2,
		RT_COMBINED_DYNAMIC = 3,
		RT_REMOTE_DELETED = 4,
		RT_REMOTE_ONLINE = 8,
	}

	/// <summary>The gateway connection.</summary>
	public interface CP2Connection
	{
		string Host { get; set; }
		uint Port { get; set; }
		string AppName { get; set; }
		string LoginStr { get; set; }
		string Password { set; }
		TConnectionStatus Status { get; }
		void Connect();
		void Connect2(string settings);
		void Disconnect();
		void Login();
		void Logout();
		string ResolveService(string service);
		void ProcessMessage(out uint cookie, uint timeout);
	}

	/// <summary>The gateway connection: a TCP client of the router at Host:Port.</summary>
	public class CP2ConnectionClass : CP2Connection
	{
		internal P2Wire.RouterLink Link { get; private set; }

		public string Host { get; set; }
		public uint Port { get; set; }
		public string AppName { get; set; }
		public string LoginStr { get; set; }
		public string Password { private get; set; }

		/// <summary>Connected to the router and logged in; the router lost is an invalid connection.</summary>
		public TConnectionStatus Status
		{
			get
			{
				if (Link == null)
					return TConnectionStatus.CS_CONNECTION_DISCONNECTED | TConnectionStatus.CS_ROUTER_DISCONNECTED;

				if (!Link.IsOpen)
					return TConnectionStatus.CS_CONNECTION_INVALID | TConnectionStatus.CS_ROUTER_DISCONNECTED;

				return TConnectionStatus.CS_CONNECTION_CONNECTED | (Link.IsLoggedIn ? TConnectionStatus.CS_ROUTER_CONNECTED : TConnectionStatus.CS_ROUTER_DISCONNECTED);
			}
		}

		/// <summary>Connects to the router; throws when it does not answer (a closed gateway).</summary>
		public void Connect()
		{
			Disconnect();
			Link = new P2Wire.RouterLink(Host, (int)Port);
		}

		public void Connect2(string settings) => Connect();

		public void Disconnect()
		{
			Link?.Dispose();
			Link = null;
		}

		/// <summary>Logs in to the router, which accepts any login.</summary>
		public void Login()
		{
			if (Link == null)
				throw new InvalidOperationException("Not connected.");

			Link.Login(AppName, LoginStr);
		}

		public void Logout()
		{
		}

		public string ResolveService(string service) => service;

		/// <summary>Raises the events and replies of the messages that came, waiting up to the time-out.</summary>
		public void ProcessMessage(out uint cookie, uint timeout)
		{
			cookie = 0;

			if (Link == null)
				System.Threading.Thread.Sleep((int)Math.Min(timeout, 100));
			else
				Link.Process(timeout);
		}
	}

	/// <summary>A record of a data stream.</summary>
	public interface IP2Record
	{
		object GetValAsVariantByIndex(uint index);
	}

	/// <summary>A record of a data stream: values by column position.</summary>
	public class CP2Record : IP2Record
	{
		private readonly object[] _values;

		public CP2Record(object[] values)
		{
			_values = values;
		}

		public object GetValAsVariantByIndex(uint index) => _values[index];
	}

	/// <summary>The tables of a data stream.</summary>
	public interface CP2TableSet
	{
		void InitFromIni2(string iniPath, string scheme);
		void set_rev(string table, long rev);
		int LifeNum { get; set; }
	}

	/// <summary>The tables of a data stream (from the scheme file), with the life number and revisions to open from.</summary>
	public class CP2TableSetClass : CP2TableSet
	{
		internal string IniPath { get; private set; }
		internal System.Collections.Generic.Dictionary<string, long> Revisions { get; } = new();
		public int LifeNum { get; set; }

		public void InitFromIni2(string iniPath, string scheme) => IniPath = iniPath;

		public void set_rev(string table, long rev) => Revisions[table] = rev;
	}

	public delegate void StreamHandler(CP2DataStream stream);
	public delegate void StreamStateHandler(CP2DataStream stream, TDataStreamState state);
	public delegate void StreamLifeNumHandler(CP2DataStream stream, int lifeNum);
	public delegate void StreamDeletedHandler(CP2DataStream stream, string table, long rev);
	public delegate void StreamInsertedHandler(CP2DataStream stream, string table, CP2Record record);

	/// <summary>A replication data stream.</summary>
	public interface CP2DataStream
	{
		event StreamHandler StreamDataBegin;
		event StreamHandler StreamDataEnd;
		event StreamStateHandler StreamStateChanged;
		event StreamLifeNumHandler StreamLifeNumChanged;
		event StreamDeletedHandler StreamDataDeleted;
		event StreamInsertedHandler StreamDataInserted;

		void Open(CP2Connection connection);
		void Close();
		TDataStreamState State { get; }
		TRequestType type { get; set; }
		CP2TableSet TableSet { get; set; }
		string DBConnString { get; set; }
		string StreamName { get; set; }
	}

	/// <summary>A replication data stream; it opens only on a logged-in connection, and raises its events in ProcessMessage.</summary>
	public class CP2DataStreamClass : CP2DataStream, P2Wire.IStreamEvents
	{
		private readonly P2Wire.DataStreamCore _core;

		public CP2DataStreamClass()
		{
			_core = new P2Wire.DataStreamCore(this);
		}

		public event StreamHandler StreamDataBegin;
		public event StreamHandler StreamDataEnd;
		public event StreamStateHandler StreamStateChanged;
		public event StreamLifeNumHandler StreamLifeNumChanged;
		public event StreamDeletedHandler StreamDataDeleted;
		public event StreamInsertedHandler StreamDataInserted;

		public TDataStreamState State => (TDataStreamState)_core.State;
		public TRequestType type { get; set; }
		public CP2TableSet TableSet { get; set; }
		public string DBConnString { get; set; }
		public string StreamName { get; set; }

		public void Open(CP2Connection connection)
		{
			var tableSet = (CP2TableSetClass)TableSet;

			_core.InitFromIni(tableSet.IniPath);
			_core.LifeNum = tableSet.LifeNum;
			_core.Revisions.Clear();

			foreach (var pair in tableSet.Revisions)
				_core.Revisions[pair.Key] = pair.Value;

			_core.Open(((CP2ConnectionClass)connection).Link, StreamName);
		}

		public void Close() => _core.Close();

		void P2Wire.IStreamEvents.Begin() => StreamDataBegin?.Invoke(this);
		void P2Wire.IStreamEvents.End() => StreamDataEnd?.Invoke(this);
		void P2Wire.IStreamEvents.State(int state) => StreamStateChanged?.Invoke(this, (TDataStreamState)state);
		void P2Wire.IStreamEvents.LifeNum(int lifeNum) => StreamLifeNumChanged?.Invoke(this, lifeNum);
		void P2Wire.IStreamEvents.Cleared(string table, long revision) => StreamDataDeleted?.Invoke(this, table, revision);
		void P2Wire.IStreamEvents.Inserted(string table, object[] values) => StreamDataInserted?.Invoke(this, table, new CP2Record(values));
	}

	/// <summary>The reply sink of an asynchronous message.</summary>
	public interface IP2AsyncSendEvent2
	{
		void SendAsync2Reply(CP2BLMessage reply, uint errorCode, long userId);
	}

	/// <summary>A business message: named fields sent to the router, which answers by the message name.</summary>
	public class CP2BLMessage
	{
		private readonly Dictionary<string, object> _fields = new();

		public string Name { get; set; }
		public string DestAddr { get; set; }
		public object get_Field(string name) => _fields.TryGetValue(name, out var value) ? value : null;
		public void set_Field(string name, object value) => _fields[name] = value;

		private static P2Wire.RouterLink GetLink(CP2Connection connection)
		{
			var link = ((CP2ConnectionClass)connection).Link;

			if (link == null || !link.IsLoggedIn)
				throw new InvalidOperationException("The router is not connected.");

			return link;
		}

		private static CP2BLMessage ToReply(Dictionary<string, object> fields)
		{
			var reply = new CP2BLMessage();

			foreach (var pair in fields)
				reply.set_Field(pair.Key, pair.Value);

			return reply;
		}

		/// <summary>Sends and waits for the reply, handling the connection's messages meanwhile.</summary>
		public CP2BLMessage Send(CP2Connection connection, uint timeout)
		{
			var link = GetLink(connection);
			CP2BLMessage reply = null;
			var code = uint.MaxValue;

			link.SendMessage(DateTime.UtcNow.Ticks, Name, _fields, timeout, (fields, error) =>
			{
				code = error;
				reply = fields == null ? null : ToReply(fields);
			});

			while (code == uint.MaxValue)
				link.Process(10);

			if (code != 0)
				throw new TimeoutException();

			return reply;
		}

		/// <summary>Sends; the sink gets the reply (or the time-out, error code 1) in ProcessMessage.</summary>
		public void SendAsync2(CP2Connection connection, uint timeout, IP2AsyncSendEvent2 sink, long userId)
		{
			GetLink(connection).SendMessage(userId, Name, _fields, timeout, (fields, error) => sink.SendAsync2Reply(fields == null ? null : ToReply(fields), error, userId));
		}
	}

#if !MTA32
	/// <summary>Gateway constants.</summary>
	public static class P2ClientGate
	{
		public const uint REPL_READ_ANY = 0;
	}
#endif

	/// <summary>The business message factory.</summary>
	public interface CP2BLMessageFactory
	{
		void Init(string iniPath, string scheme);
		CP2BLMessage CreateMessageByName(string name);
	}

	/// <summary>The business message factory.</summary>
	public class CP2BLMessageFactoryClass : CP2BLMessageFactory
	{
		public void Init(string iniPath, string scheme)
		{
		}

		public CP2BLMessage CreateMessageByName(string name) => new CP2BLMessage { Name = name };
	}
}
