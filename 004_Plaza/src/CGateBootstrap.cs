/*
 * Loads the native CGate gateway library once per process and builds connections, listeners and
 * publishers on it. GetInstance writes missing default config files into the data directory, then
 * writes and loads the dependency libraries and the gateway library for the process bitness. It
 * opens the environment and publishes the shared CGateApi only after that succeeds; every wrapper
 * calls GetInstance for each native call. PlazaConnection owns a connection handle on which
 * PlazaListener and PlazaPublisher handles are created, and PlazaStreamReplicator wraps a listener
 * and passes its messages to registered handlers. Disposing the bootstrap closes the environment
 * and frees the loaded libraries, both of which are static state shared by all instances.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

using Ecng.Common;
using Ecng.Interop;
using Ecng.Serialization;

using StockSharp.Localization;
using StockSharp.Plaza;
using StockSharp.Plaza.Metadata;
using StockSharp.Plaza.Native;

#endregion

internal sealed partial class CGateBootstrap : Disposable, ITransactionConnector
{
	/// <summary>
	/// Shared gateway API, assigned only inside GetInstance's lock after the environment opens;
	/// volatile so the unlocked fast-path read in GetInstance sees a fully published instance.
	/// </summary>
	private static volatile CGateApi _cgate;

	/// <summary>
	/// Chooses between the x64 and x86 library sets in GetInstance and the gateway file name; it
	/// follows the process bitness, not the operating system's.
	/// </summary>
	public static readonly bool Is64Bit = Environment.Is64BitProcess;

	/// <summary>
	/// Handles of every library loaded by Save, shared across all instances; DisposeManaged frees
	/// and clears them all.
	/// </summary>
	private static readonly List<IntPtr> _loadedLibs = new List<IntPtr>();

	/// <summary>
	/// Writes the embedded bytes to libPath combined with fileName, then loads that file at once
	/// and records the handle so it can be freed on dispose; with an empty libPath the file is
	/// written relative to the current directory.
	/// </summary>
	private static void Save(string libPath, string fileName, byte[] data)
	{
		fileName = Path.Combine(libPath, fileName);
		data.Save(fileName);
		_loadedLibs.Add(WinApi.LoadLibrary(fileName));
	}

	/// <summary>
	/// Read only when GetInstance first opens the environment, where it goes into the parameter
	/// string; setting it afterwards does not change the open instance.
	/// </summary>
	private static string _libraryPath;

	public static string GetLibraryPath()
	{
		return _libraryPath;
	}

	public static void SetLibraryPath(string libraryPath)
	{
		_libraryPath = libraryPath;
	}

	/// <summary>
	/// Directory for generated config files and extracted libraries, read only during the first
	/// successful GetInstance, so it must be set before that; null means the current directory.
	/// </summary>
	private static string _dataDirectory;

	public static string GetDataDirectory()
	{
		return _dataDirectory;
	}

	public static void SetDataDirectory(string dataDirectory)
	{
		_dataDirectory = dataDirectory;
	}

	/// <summary>
	/// Guards both creation in GetInstance and teardown in SetCGate, so the two never interleave.
	/// </summary>
	private static readonly SyncObject _sync = new SyncObject();

	public static CGateApi GetInstance()
	{
		if (_cgate != null)
			return _cgate;

		lock (_sync)
		{
			// Re-check under the lock, because another thread may have finished initialization
			// while this one waited.
			if (_cgate != null)
				return _cgate;

			var path = GetDataDirectory() ?? string.Empty;

			// The directory is created only for a non-empty path; an empty path leaves every file
			// relative to the working directory.
			if (!path.IsEmpty())
				Directory.CreateDirectory(path);

			var settingsPath = Path.Combine(path, StringDecoder.DecodeString(-1919196681));

			// Existing config files are kept as they are and only missing ones are written from
			// the templates, using Encoding.Default.
			if (!File.Exists(settingsPath))
				File.WriteAllText(settingsPath, ConfigTemplates.GetMainConfig(), Encoding.Default);

			var auxConfigPath = Path.Combine(path, StringDecoder.DecodeString(-1919195790));

			if (!File.Exists(auxConfigPath))
				File.WriteAllText(auxConfigPath, ConfigTemplates.GetAuxConfig(), Encoding.Default);

			// The five dependencies are saved and loaded before the gateway library, so they are
			// already in the process when the gateway library itself is loaded.
			if (Is64Bit)
			{
				Save(path, StringDecoder.DecodeString(-1919196906), ConfigTemplates.GetDependency1x64());
				Save(path, StringDecoder.DecodeString(-1919196924), ConfigTemplates.GetDependency2x64());
				Save(path, StringDecoder.DecodeString(-1919196881), ConfigTemplates.GetDependency3x64());
				Save(path, StringDecoder.DecodeString(-1919196834), ConfigTemplates.GetDependency4x64());
				Save(path, StringDecoder.DecodeString(-1919196852), ConfigTemplates.GetDependency5x64());
				Save(path, StringDecoder.DecodeString(-1919196821), ConfigTemplates.GetCGateLibraryx64());
			}
			else
			{
				Save(path, StringDecoder.DecodeString(-1919197031), ConfigTemplates.GetDependency1x86());
				Save(path, StringDecoder.DecodeString(-1919197047), ConfigTemplates.GetDependency2x86());
				Save(path, StringDecoder.DecodeString(-1919196994), ConfigTemplates.GetDependency3x86());
				Save(path, StringDecoder.DecodeString(-1919197009), ConfigTemplates.GetDependency4x86());
				Save(path, StringDecoder.DecodeString(-1919196961), ConfigTemplates.GetDependency5x86());
				Save(path, StringDecoder.DecodeString(-1919196992), ConfigTemplates.GetCGateLibraryx86());
			}

			// Same file name as the last Save call of the chosen branch, so CGateApi is built on
			// the library just written.
			var cgateName = Is64Bit ? StringDecoder.DecodeString(-1919196821) : StringDecoder.DecodeString(-1919196992);

			var cgate = new CGateApi(Path.Combine(path, cgateName));

			var envOpen = cgate.EnvOpen();
			// The environment parameter template is filled with the settings file path and the
			// library path.
			var envParams = StringDecoder.DecodeString(-1919196944).Put(settingsPath, GetLibraryPath());

			// A failed open throws before _cgate is assigned, so the next call repeats the whole
			// sequence, saving and loading the libraries again.
			PlazaErrorExtensions.ThrowIfError(envOpen.Invoke(envParams), LocalizedStrings.Str2771, new object[0]);

			// Assigning last means callers on the unlocked path never see an instance whose
			// environment is not yet open.
			_cgate = cgate;
		}

		return _cgate;
	}

	/// <summary>
	/// Null closes the environment, disposes the API and clears the field; a non-null value just
	/// replaces it; the same value is a no-op, so a second dispose with _cgate already null returns
	/// at once.
	/// </summary>
	private static void SetCGate(CGateApi cgate)
	{
		lock (_sync)
		{
			if (_cgate == cgate)
				return;

			if (cgate == null)
			{
				// If EnvClose reports an error, the exception leaves _cgate set and not disposed.
				PlazaErrorExtensions.ThrowIfError(_cgate.EnvClose().Invoke(), LocalizedStrings.Str2772, new object[0]);

				_cgate.Dispose();
				_cgate = null;
			}
			else
				_cgate = cgate;
		}
	}

	/// <summary>
	/// The environment is closed and the API disposed before FreeLibrary unloads the modules that
	/// API calls into.
	/// </summary>
	protected override void DisposeManaged()
	{
		SetCGate(null);

		_loadedLibs.ForEach(WinApi.FreeLibrary);
		_loadedLibs.Clear();

		base.DisposeManaged();
	}

	bool ITransactionConnector.IsConnected()
	{
		return true;
	}

	IStreamSession ITransactionConnector.CreateSession(IConnectionSettings settings)
	{
		return new PlazaConnection(settings);
	}

	ITransactionFeed ITransactionConnector.CreateTransactionFeed(IConnectionSettings settings, TransactionManager txManager)
	{
		return new PlazaTransactionSession(settings, txManager);
	}

	/// <summary>
	/// Owns one native connection handle, created in the constructor and destroyed in
	/// DisposeNative; every listener and publisher it creates is bound to that handle.
	/// </summary>
	private sealed class PlazaConnection : Disposable, IConnectionFactory, IStreamSession
	{
		private readonly IntPtr _handle;
		private readonly string _name;

		public PlazaConnection(IConnectionSettings settings)
		{
			// The connection name fills a template with a protocol chosen by IPv6, the host and
			// port split from the address, and the application name; a non-empty local IP is
			// appended with its own separator.
			_name = StringDecoder.DecodeString(-1919195174).Put(
				settings.IsIPv6() ? StringDecoder.DecodeString(-1919195147) : StringDecoder.DecodeString(-1919195143),
				Converter.GetHost(settings.GetAddress()),
				Converter.GetPort(settings.GetAddress()),
				settings.GetAppName());

			if (!settings.GetLocalIp().IsEmpty())
				_name += StringDecoder.DecodeString(-1919195161) + settings.GetLocalIp().To<string>();

			// ConnNew writes the new handle into the readonly field through ref, which the
			// language allows only inside the constructor.
			var retVal = GetInstance().ConnNew().Invoke(_name, ref _handle);

			PlazaErrorExtensions.ThrowIfError(retVal, LocalizedStrings.Str2773Params, new object[] { _name });
		}

		public ConnectionState2 GetState()
		{
			uint state = 0;
			var retVal = GetInstance().ConnGetState().Invoke(_handle, ref state);
			PlazaErrorExtensions.ThrowIfError(retVal, LocalizedStrings.Str2774Params, new object[] { _name });
			// The native state code is cast straight to ConnectionState2, so the enum values must
			// match the native numbers.
			return (ConnectionState2)state;
		}

		void IStreamSession.Close()
		{
			var retVal = GetInstance().ConnOpen().Invoke(_handle, string.Empty);
			PlazaErrorExtensions.ThrowIfError(retVal, LocalizedStrings.Str2775Params, new object[] { _name });
		}

		public void Open()
		{
			var retVal = GetInstance().ConnClose().Invoke(_handle);
			PlazaErrorExtensions.ThrowIfError(retVal, LocalizedStrings.Str2776Params, new object[] { _name });
		}

		void IStreamSession.ReconnectWithDelay(uint timeout)
		{
			// Ok and TimeOut both count as a normal pass, a timeout meaning nothing arrived within
			// the wait; any other code throws PlazaException carrying the numeric error.
			var error = (CGate.ErrorCode)GetInstance().ConnProcess().Invoke(_handle, timeout, IntPtr.Zero);

			switch (error)
			{
				case CGate.ErrorCode.Ok:
				case CGate.ErrorCode.TimeOut:
					break;
				default:
					throw new PlazaException((int)error, LocalizedStrings.Str2777Params.Put(_name));
			}
		}

		ISessionConnection IConnectionFactory.OpenSession(string name)
		{
			return new PlazaListener(_handle, name);
		}

		ITransactionSender IConnectionFactory.CreateSender(string name)
		{
			return new PlazaPublisher(_handle, name);
		}

		/// <summary>
		/// Passes this connection as the factory, so the replicator's listener is opened on this
		/// connection's handle.
		/// </summary>
		IPlazaTableStream IStreamSession.CreateTableStream(PlazaStream stream, IEnumerable<PlazaTable> tables)
		{
			return new PlazaStreamReplicator(this, stream, tables);
		}

		protected override void DisposeNative()
		{
			// Open issues ConnClose, so a connection not yet Closed is closed before ConnDestroy
			// releases the handle.
			if (GetState() != ConnectionState2.Closed)
				Open();

			var retVal = GetInstance().ConnDestroy().Invoke(_handle);

			PlazaErrorExtensions.ThrowIfError(retVal, LocalizedStrings.Str2778Params, new object[] { _name });

			base.DisposeNative();
		}

		public override string ToString()
		{
			return _name;
		}
	}

	/// <summary>
	/// Wraps one listener for a replication stream: Open builds the listener's settings from the
	/// stream, and OnMessage turns each listener message into a call on one of the handler chains.
	/// </summary>
	private sealed class PlazaStreamReplicator : Disposable, IPlazaTableStream
	{
		private readonly PlazaStream _replStream;
		private readonly IEnumerable<PlazaTable> _replTables;
		private readonly ISessionConnection _listener;

		/// <summary>
		/// Handler chains filled by the Add and Remove methods; field names differ from method
		/// names, for example AddTableUpdateHandler feeds _clearDeleted and AddErrorCodeHandler
		/// feeds _lifeNumChanged.
		/// </summary>
		private Action _opened;
		private Action _closed;
		private Action<PlazaTable, long> _clearDeleted;
		private Action<ConnectionState2> _stateChanged;
		private Action<PlazaTable, IValueLookup> _tableRecord;
		private Action<int> _lifeNumChanged;
		private Action _online;

		public PlazaStreamReplicator(IConnectionFactory factory, PlazaStream replStream, IEnumerable<PlazaTable> replTables)
		{
			_replStream = replStream;
			_replTables = replTables;

			// The listener name fills a template with the stream name, config file name and status
			// text; OnMessage is attached before Open connects the listener.
			_listener = factory.OpenSession(StringDecoder.DecodeString(-1919195570).Put(replStream.Name, replStream.ConfigFileName, replStream.GetStatusText()));
			_listener.AddSessionHandler(OnMessage);
		}

		void IPlazaTableStream.ResumeReplication()
		{
			_listener.Start();
		}

		void IPlazaTableStream.Open()
		{
			var str = StringDecoder.DecodeString(-1919195546);

			// Picks the mode fragment by replication type; Local and both snapshot types share one
			// fragment, and any other type throws InvalidOperationException.
			switch (_replStream.ReplicationType)
			{
				case PlazaStreamReplicationTypes.Local:
				case PlazaStreamReplicationTypes.CombinedSnapshot:
				case PlazaStreamReplicationTypes.RemoteSnapshot:
					str += StringDecoder.DecodeString(-1919196782);
					break;
				case PlazaStreamReplicationTypes.CombinedDynamic:
					str += StringDecoder.DecodeString(-1919196797);
					break;
				case PlazaStreamReplicationTypes.RemoteOnline:
					str += StringDecoder.DecodeString(-1919196747);
					break;
				default:
					throw new InvalidOperationException(LocalizedStrings.Str2794Params.Put(_replStream.ReplicationType));
			}

			// Revisions are resumed only for streams other than RemoteOnline whose revision is
			// positive. Example: stream revision 5 with tables A at revision 0 and B at 7 appends
			// the stream revision, then B with B.GetNextRevision(); A is skipped.
			if (_replStream.ReplicationType != PlazaStreamReplicationTypes.RemoteOnline)
			{
				if (_replStream.GetRevision() > 0)
				{
					str += StringDecoder.DecodeString(-1919196768).Put(_replStream.GetRevision());

					foreach (var table in _replTables.Where(t => t.Revision > 0L))
					{
						str += StringDecoder.DecodeString(-1919196715).Put(table.Name, table.GetNextRevision());
					}
				}
			}

			// The assembled string becomes the listener's open settings.
			_listener.Connect(str);
		}

		ConnectionState2 IPlazaTableStream.GetReplicationState()
		{
			return _listener.GetConnectionState();
		}

		public void AddOpenedHandler(Action handler)
		{
			_opened += handler;
		}

		public void RemoveOpenedHandler(Action handler)
		{
			_opened -= handler;
		}

		public void AddClosedHandler(Action handler)
		{
			_closed += handler;
		}

		public void RemoveClosedHandler(Action handler)
		{
			_closed -= handler;
		}

		public void AddTableUpdateHandler(Action<PlazaTable, long> handler)
		{
			_clearDeleted += handler;
		}

		public void RemoveTableUpdateHandler(Action<PlazaTable, long> handler)
		{
			_clearDeleted -= handler;
		}

		public void AddStateChangedHandler(Action<ConnectionState2> handler)
		{
			_stateChanged += handler;
		}

		public void RemoveStateChangedHandler(Action<ConnectionState2> handler)
		{
			_stateChanged -= handler;
		}

		public void AddTableRecordHandler(Action<PlazaTable, IValueLookup> handler)
		{
			_tableRecord += handler;
		}

		public void RemoveTableRecordHandler(Action<PlazaTable, IValueLookup> handler)
		{
			_tableRecord -= handler;
		}

		public void AddErrorCodeHandler(Action<int> handler)
		{
			_lifeNumChanged += handler;
		}

		public void RemoveErrorCodeHandler(Action<int> handler)
		{
			_lifeNumChanged -= handler;
		}

		public void AddFinishedHandler(Action handler)
		{
			_online += handler;
		}

		public void RemoveFinishedHandler(Action handler)
		{
			_online -= handler;
		}

		/// <summary>
		/// Open and close report the listener's current state, data rows go to the table named in
		/// the message, and transaction begin and commit map to opened and closed; delegates are
		/// invoked directly, so a handler must be registered for each type that arrives.
		/// </summary>
		private void OnMessage(PlazaMessage msg)
		{
			switch (msg.MessageType)
			{
				case MessageType.MsgOpen:
					_stateChanged(_listener.GetConnectionState());
					break;
				case MessageType.MsgClose:
					_stateChanged(_listener.GetConnectionState());
					break;
				case MessageType.MsgStreamData:
				{
					var m = (StreamDataMessage)msg;

					_tableRecord(_replStream.Tables[m.Name], m);
					break;
				}
				case MessageType.MsgTnBegin:
					_opened();
					break;
				case MessageType.MsgTnCommit:
					_closed();
					break;
				case MessageType.MsgP2ReplLifeNum:
					// The unsigned life number is cast to int for the handler.
					_lifeNumChanged((int)((LifeNumMessage)msg).GetLifeNum());
					break;
				case MessageType.MsgP2ReplClearDeleted:
				{
					var m = (ClearDeletedMessage)msg;

					// The message carries a table index, not a name: TableId 2, for example, picks
					// the third key of the listener scheme's table dictionary, and that name is
					// looked up in the stream's tables.
					_clearDeleted(_replStream.Tables[_listener.GetTableSet().GetTables().Keys.ElementAt((int)m.TableId)], m.Revision);
					break;
				}
				case MessageType.MsgP2ReplOnline:
					_online();
					break;
				// These types pass without action; any type not listed throws
				// ArgumentOutOfRangeException.
				case MessageType.MsgTime:
				case MessageType.MsgData:
				case MessageType.MsgP2MQTimeout:
				case MessageType.MsgP2ReplReplState:
					break;
				default:
					throw new ArgumentOutOfRangeException(StringDecoder.DecodeString(-1919196678), msg.MessageType, LocalizedStrings.Str2770);
			}
		}

		/// <summary>
		/// Disposing the listener releases its native handle.
		/// </summary>
		protected override void DisposeManaged()
		{
			_listener.Dispose();
			base.DisposeManaged();
		}
	}

	private sealed partial class PlazaListener : Disposable, ISessionConnection, IConnectionBase
	{
		private readonly string _name;
		/// <summary>
		/// Holds the delegate whose function pointer is handed to native code; keeping it in a
		/// field stops the garbage collector from collecting it while native code can still call
		/// it.
		/// </summary>
		private readonly MessageCallback _callback;
		private readonly IntPtr _handle;
		private PlazaTableSet _tableSet;
		private Action<PlazaMessage> _handler;

		public PlazaListener(IntPtr connectionHandle, string name)
		{
			_name = name;
			_callback = ProcessCallback;

			// Registers on the given connection handle with a zero user-data pointer; the new
			// listener handle is written into _handle.
			var retVal = GetInstance().ListenerNew().Invoke(connectionHandle, name, Marshal.GetFunctionPointerForDelegate(_callback), IntPtr.Zero, ref _handle);

			PlazaErrorExtensions.ThrowIfError(retVal, LocalizedStrings.Str2779Params, new object[] { _name });
		}

		public ConnectionState2 GetConnectionState()
		{
			uint state = 0;
			var retVal = GetInstance().ListenerGetState().Invoke(_handle, ref state);

			PlazaErrorExtensions.ThrowIfError(retVal, LocalizedStrings.Str2780Params, new object[] { _name });

			return (ConnectionState2)state;
		}

		public PlazaTableSet GetTableSet()
		{
			// The scheme is read from native code once, on first use, and cached; later calls
			// return the same table set.
			if (_tableSet == null)
			{
				var schemePtr = IntPtr.Zero;
				var retVal = GetInstance().ListenerGetScheme().Invoke(_handle, ref schemePtr);

				PlazaErrorExtensions.ThrowIfError(retVal, LocalizedStrings.Str2781Params, new object[] { _name });

				_tableSet = new PlazaTableSet(schemePtr);
			}

			return _tableSet;
		}

		void IConnectionBase.Connect(string settings)
		{
			// The settings string built by PlazaStreamReplicator.Open is passed on unchanged.
			var retVal = GetInstance().ListenerOpen().Invoke(_handle, settings);

			PlazaErrorExtensions.ThrowIfError(retVal, LocalizedStrings.Str2786Params, new object[] { _name });
		}

		public void Start()
		{
			var retVal = GetInstance().ListenerClose().Invoke(_handle);

			PlazaErrorExtensions.ThrowIfError(retVal, LocalizedStrings.Str2782Params, new object[] { _name });
		}

		void ISessionConnection.AddSessionHandler(Action<PlazaMessage> handler)
		{
			_handler += handler;
		}

		void ISessionConnection.RemoveSessionHandler(Action<PlazaMessage> handler)
		{
			_handler -= handler;
		}

		public override string ToString()
		{
			return _name;
		}

		protected override void DisposeNative()
		{
			// Start issues ListenerClose, so a listener not yet Closed is closed before
			// ListenerDestroy.
			if (GetConnectionState() != ConnectionState2.Closed)
				Start();

			var retVal = GetInstance().ListenerDestroy().Invoke(_handle);

			PlazaErrorExtensions.ThrowIfError(retVal, LocalizedStrings.Str2783Params, new object[] { _name });
			// Keeps the callback delegate reachable until ListenerDestroy has returned and native
			// code no longer holds its pointer.
			GC.KeepAlive(_callback);

			base.DisposeNative();
		}

		/// <summary>
		/// Signature of the native callback: connection, listener, message and user-data pointers,
		/// returning a uint status.
		/// </summary>
		internal delegate uint MessageCallback(IntPtr connection, IntPtr listener, IntPtr message, IntPtr data);
	}

	private sealed partial class PlazaPublisher : Disposable, ITransactionSender, IConnectionBase
	{
		private readonly string _name;
		private readonly IntPtr _handle;
		private PlazaTableSet _msgFields;

		public PlazaPublisher(IntPtr connectionHandle, string name)
		{
			_name = name;

			// Creates the native publisher on the shared connection handle; a failure throws with
			// the publisher name.
			var retVal = GetInstance().PublisherNew().Invoke(connectionHandle, name, ref _handle);
			PlazaErrorExtensions.ThrowIfError(retVal, LocalizedStrings.Str2784Params, new object[] { _name });
		}

		public ConnectionState2 GetConnectionState()
		{
			uint state = 0;
			var retVal = GetInstance().PublisherGetState().Invoke(_handle, ref state);
			PlazaErrorExtensions.ThrowIfError(retVal, LocalizedStrings.Str2785Params, new object[] { _name });
			return (ConnectionState2)state;
		}

		void IConnectionBase.Connect(string settings)
		{
			var retVal = GetInstance().PublisherOpen().Invoke(_handle, string.Empty);
			PlazaErrorExtensions.ThrowIfError(retVal, LocalizedStrings.Str2786Params, new object[] { _name });
		}

		public void Start()
		{
			var retVal = GetInstance().PublisherClose().Invoke(_handle);
			PlazaErrorExtensions.ThrowIfError(retVal, LocalizedStrings.Str2787Params, new object[] { _name });
		}

		PlazaTableSet ITransactionSender.GetOrderChannel()
		{
			// The publisher's message scheme is fetched once and cached, like the listener's table
			// scheme.
			if (_msgFields == null)
			{
				var msgPtr = IntPtr.Zero;

				var retVal = GetInstance().PublisherGetScheme().Invoke(_handle, ref msgPtr);
				PlazaErrorExtensions.ThrowIfError(retVal, LocalizedStrings.Str2788Params, new object[] { _name });

				_msgFields = new PlazaTableSet(msgPtr);
			}

			return _msgFields;
		}

		public override string ToString()
		{
			return _name;
		}

		protected override void DisposeNative()
		{
			// Start issues PublisherClose, so a publisher not yet Closed is closed before
			// PublisherDestroy.
			if (GetConnectionState() != ConnectionState2.Closed)
				Start();

			var retVal = GetInstance().PublisherDestroy().Invoke(_handle);

			PlazaErrorExtensions.ThrowIfError(retVal, LocalizedStrings.Str2793Params, new object[] { _name });

			base.DisposeNative();
		}
	}
}
