/*
 * Owns a shared list of gateway connections, one per worker thread created by StartWorker, and
 * keeps their host, port, login and credentials in step with the session settings. The login,
 * password, address and client name setters push new values to every listed connection through
 * ForEach, while Loop applies current values when it creates a connection. Connect and Disconnect
 * set _logined and open or close all listed connections; a worker started after Connect opens its
 * own. The first listed connection drives RouterStateChanged, which turns gateway states into the
 * callbacks, raising each transition once via _wasConnected. Do reports errors to _onError instead
 * of throwing.
 */
using System;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;

using Ecng.Collections;
using Ecng.Common;

using StockSharp.Logging;
using StockSharp.Plaza;

internal sealed class PlazaSession : Disposable
{
	private bool _logined;
	private readonly Action _onConnected;
	private readonly Action _onDisconnected;
	private readonly Action<Exception> _onConnecteErrord;
	private readonly Action<Exception> _onError;
	private readonly Action<LogLevels, string> _onLog;
	private bool _isProcessing;
	private string _login;
	private string _password;
	private EndPoint _address;
	private string _clientName;
	private uint _timeOut;
	private string _cachedKey;
	private bool _useLocalRouter;
	private bool _wasConnected;

	/// <summary>
	/// Pause after a failed or not fully connected iteration; idle waits use Timeout instead.
	/// </summary>
	private readonly TimeSpan _iterateInterval = TimeSpan.FromMilliseconds(2000);
	private readonly SynchronizedList<IGatewayConnection> _connections = new SynchronizedList<IGatewayConnection>();

	public PlazaSession(Action onConnected, Action onDisconnected, Action<Exception> onConnectionError, Action<Exception> onError, Action<LogLevels, string> onLog)
	{
		if (onConnected == null)
			throw new ArgumentNullException(ResourceStrings.DecodeString(1600607145));

		if (onDisconnected == null)
			throw new ArgumentNullException(ResourceStrings.DecodeString(1600607129));

		if (onConnectionError == null)
			throw new ArgumentNullException(ResourceStrings.DecodeString(1600607220));

		if (onError == null)
			throw new ArgumentNullException(ResourceStrings.DecodeString(1600607214));

		if (onLog == null)
			throw new ArgumentNullException(ResourceStrings.DecodeString(1600607197));

		_onConnected = onConnected;
		_onDisconnected = onDisconnected;
		_onConnecteErrord = onConnectionError;
		_onError = onError;
		_onLog = onLog;

		SetClientName(ResourceStrings.DecodeString(1600607171));
		SetTimeout(TimeSpan.FromMilliseconds(100));
		SetEnabled(false);
	}

	public string Login()
	{
		return _login;
	}

	public void SetLogin(string value)
	{
		_login = value;
		ForEach(c => c.SetAppName(GetFullAppName()));
	}

	public string Password()
	{
		return _password;
	}

	public void SetPassword(string value)
	{
		_password = value;

		// Without a login the password is set on each connection directly; with one, it goes into
		// the app name built from login and password.
		if (Login().IsEmpty())
			ForEach(c => c.SetPassword(value ?? string.Empty));
		else
			ForEach(UpdateAppName);
	}

	public EndPoint Address()
	{
		return _address;
	}

	public void SetAddress(EndPoint value)
	{
		if (value == null)
			throw new ArgumentNullException(ResourceStrings.DecodeString(1600612415));

		_address = value;
		ForEach(FillAddress);
	}

	public string ClientName()
	{
		return _clientName;
	}

	public void SetClientName(string value)
	{
		if (value == null)
			throw new ArgumentNullException(ResourceStrings.DecodeString(1600612415));

		// Renames existing connections to the new client name plus an index suffix 0, 1, 2 in list
		// order, the same scheme Loop uses with the list count.
		var counter = 0;
		ForEach(c => c.SetLogin(value + ResourceStrings.DecodeString(1600607137) + counter++));
		_clientName = value;
	}

	public bool IsEnabled()
	{
		return _useLocalRouter;
	}

	public void SetEnabled(bool value)
	{
		_useLocalRouter = value;
	}

	public bool WasConnected()
	{
		return _wasConnected;
	}

	private void SetWasConnected(bool value)
	{
		_wasConnected = value;
	}

	public TimeSpan Timeout()
	{
		return TimeSpan.FromMilliseconds(_timeOut);
	}

	public void SetTimeout(TimeSpan value)
	{
		if (value < TimeSpan.Zero)
			throw new ArgumentOutOfRangeException(ResourceStrings.DecodeString(1600612415), value, ResourceStrings.DecodeString(1600607176));

		// Stored as whole milliseconds, so 1.7 ms becomes 1.
		_timeOut = (uint)value.TotalMilliseconds;
	}

	public string GetCachedKey()
	{
		// Read once from the first connection and cached; with no connections First throws
		// InvalidOperationException.
		return _cachedKey ?? (_cachedKey = FirstConnection().GetProperty(ResourceStrings.DecodeString(1600606983)));
	}

	private IGatewayConnection FirstConnection()
	{
		return _connections.First();
	}

	private string GetFullAppName()
	{
		return ResourceStrings.DecodeString(1600607095).Put(Login(), Password());
	}

	private bool HasCredentials()
	{
		return !Login().IsEmpty() && !Password().IsEmpty();
	}

	private bool IsLocalAddress()
	{
		// Only IP and DNS endpoints are supported; any other endpoint type throws.
		if (Address() is IPEndPoint)
			return IPAddress.IsLoopback(((IPEndPoint)Address()).Address);
		if (Address() is DnsEndPoint)
			return ((DnsEndPoint)Address()).Host.CompareIgnoreCase(ResourceStrings.DecodeString(1600607063));
		throw new InvalidOperationException(ResourceStrings.DecodeString(1600607047));
	}

	public ConnectionWorker StartWorker(string name, Action<ConnectionWorker> onConnect, Action<ConnectionWorker, Action<Exception>> onError, Action<ConnectionWorker> onDone)
	{
		if (onConnect == null)
			throw new ArgumentNullException(ResourceStrings.DecodeString(1600597132));

		if (onError == null)
			throw new ArgumentNullException(ResourceStrings.DecodeString(1600597245));

		if (onDone == null)
			throw new ArgumentNullException(ResourceStrings.DecodeString(1600597226));

		var worker = new ConnectionWorker();
		// The thread is built but not started; the caller starts it with worker.Start.
		// RaiseStopped runs in Do's finally, so the stop action runs even if Loop throws.
		worker.SetThread(ThreadingHelper.Thread(() => Do(() => Loop(worker, onConnect, onError, onDone), worker.RaiseStopped)).Name(name));
		return worker;
	}

	private void Loop(ConnectionWorker worker, Action<ConnectionWorker> onConnect, Action<ConnectionWorker, Action<Exception>> onError, Action<ConnectionWorker> onDone)
	{
		var isFirst = false;

		// Built under the list lock so the login suffix and the first-connection check see a
		// consistent count; the connection added to an empty list gets RouterStateChanged, every
		// connection gets LogStateChanged.
		worker.SetSession(_connections.SyncGet(list =>
		{
			var conn = ImplementationFactory.CreateEncoder();
			FillAddress(conn);
			conn.SetLogin(ClientName() + ResourceStrings.DecodeString(1600607137) + _connections.Count);

			if (!Password().IsEmpty())
			{
				if (Login().IsEmpty())
					conn.SetPassword(Password());
				else
					conn.SetAppName(GetFullAppName());
			}

			isFirst = _connections.IsEmpty();

			if (isFirst)
				conn.AddStateChangedHandler(RouterStateChanged);

			conn.AddStateChangedHandler(LogStateChanged);

			_connections.Add(conn);

			return conn;
		}));

		try
		{
			// If Connect already ran, this worker opens its connection itself, since Connect only
			// opened the connections listed at that time.
			if (_logined)
				OpenConnection(worker.Session(), isFirst);

			onConnect(worker);

			while (worker.IsRunning())
			{
				// Works only while a connection is being processed or the router was connected;
				// otherwise it idles for Timeout and rechecks IsRunning.
				if (_isProcessing || WasConnected())
				{
					var exception = Do(() =>
					{
						// Runs the onError callback each iteration with the error sink; anything
						// it throws is caught and reported by Do, and the loop keeps running.
						onError(worker, _onError);
						worker.Session().SetTimeout(Timeout());
					});

					// The 2000 ms pause follows an error or any state other than exactly Connected
					// plus RouterConnected; otherwise the next iteration follows at once.
					if (exception != null || worker.Session().GetState() != (ConnectionStates.Connected | ConnectionStates.RouterConnected))
						ThreadingHelper.Sleep(_iterateInterval);
				}
				else
				{
					ThreadingHelper.Sleep(Timeout());
				}
			}

			onDone(worker);
		}
		finally
		{
			// Runs even on failure, so the connection is closed, dropped from the list and
			// unhooked from its handlers.
			Remove(worker.Session());

			if (isFirst)
				worker.Session().RemoveStateChangedHandler(RouterStateChanged);

			worker.Session().RemoveStateChangedHandler(LogStateChanged);
		}
	}

	private void LogStateChanged(IGatewayConnection connection, ConnectionStates state)
	{
		_onLog(LogLevels.Info, ResourceStrings.DecodeString(1600597213).Put(connection.GetLogin(), state));
	}

	private void RouterStateChanged(IGatewayConnection connection, ConnectionStates state)
	{
		// Branches are tested in order and the first match wins. Each lost-connection branch fires
		// its callback only while _wasConnected is set and clears it, so repeated failure states
		// report once; Connected with RouterConnected sets it and raises _onConnected once. Busy
		// is ignored and any unlisted state throws.
		if (state.Contains(ConnectionStates.RouterLoginFailed) || state.Contains(ConnectionStates.RouterNoConnect))
		{
			if (WasConnected())
			{
				SetWasConnected(false);
				_onConnecteErrord(new InvalidOperationException(ResourceStrings.DecodeString(1600597013).Put(state)));
			}

			// With both login and password set, a router login failure or no-connect state calls
			// Connect and then Reconnect.
			if (HasCredentials())
			{
				connection.Connect();
				connection.Reconnect();
			}
		}
		else if (state.Contains(ConnectionStates.RouterDisconnected) || state.Contains(ConnectionStates.RouterReconnecting))
		{
			if (WasConnected())
			{
				SetWasConnected(false);
				_onConnecteErrord(new InvalidOperationException(ResourceStrings.DecodeString(1600597406).Put(state)));
			}
		}
		else if (state.Contains(ConnectionStates.Disconnected))
		{
			if (WasConnected())
			{
				SetWasConnected(false);
				_onDisconnected();
			}
		}
		else if (state.Contains(ConnectionStates.Invalid))
		{
			if (WasConnected())
			{
				SetWasConnected(false);
				_onConnecteErrord(new InvalidOperationException(ResourceStrings.DecodeString(1600597295).Put(state)));
			}
		}
		else if (state.Contains(ConnectionStates.Connected) && state.Contains(ConnectionStates.RouterConnected))
		{
			if (!WasConnected())
			{
				SetWasConnected(true);
				_onConnected();
			}
		}
		else if (state.Contains(ConnectionStates.Busy))
		{
		}
		else
			throw new ArgumentOutOfRangeException(ResourceStrings.DecodeString(1600613757), state, ResourceStrings.DecodeString(1600597668).Put(state));
	}

	public void Connect()
	{
		_logined = true;

		// Only the first connection reports open errors through the connection-error callback; an
		// error on a later one is thrown, ending the ForEach before the remaining connections are
		// opened.
		var isFirst = true;

		ForEach(c =>
		{
			OpenConnection(c, isFirst);
			isFirst = false;
		});
	}

	private void OpenConnection(IGatewayConnection conn, bool withOpenState)
	{
		if (conn == null)
			throw new ArgumentNullException(ResourceStrings.DecodeString(1600597717));

		try
		{
			_isProcessing = true;

			var login = conn.GetLogin();

			// With local router mode on and a loopback or matching DNS host, the connection is
			// reached through GetSequenceNumberByName with login and port instead of Open.
			if (IsEnabled() && IsLocalAddress())
				conn.GetSequenceNumberByName(ResourceStrings.DecodeString(1600597698).Put(login, conn.GetPort()));
			else
				conn.Open();

			if (HasCredentials())
				conn.Reconnect();

			_onLog(LogLevels.Info, ResourceStrings.DecodeString(1600597539).Put(login));
		}
		catch (COMException ex)
		{
			CloseConnection(conn);
			var error = new PlazaException(ResourceStrings.DecodeString(1600597507), ex);

			// The connection is already closed before the error is reported or thrown.
			if (withOpenState)
				_onConnecteErrord(error);
			else
				throw error;
		}
	}

	public void Disconnect()
	{
		_logined = false;
		ForEach(CloseConnection);
	}

	private void CloseConnection(IGatewayConnection conn)
	{
		if (conn == null)
			throw new ArgumentNullException(ResourceStrings.DecodeString(1600597717));

		// Runs through Do so close errors go to _onError and Disconnect keeps closing the
		// remaining connections.
		Do(() =>
		{
			_isProcessing = false;

			if (HasCredentials())
				conn.Connect();

			conn.Disconnect();
		});
	}

	private void Remove(IGatewayConnection conn)
	{
		CloseConnection(conn);
		conn.RemoveStateChangedHandler(LogStateChanged);
		_connections.Remove(conn);
	}

	private Exception Do(Action action, Action finallyAction = null)
	{
		if (action == null)
			throw new ArgumentNullException(ResourceStrings.DecodeString(1600613742));

		// COM errors are wrapped in PlazaException; other errors pass through unchanged. Either
		// way _onError is called and the error returned; null means success.
		Exception e = null;

		try
		{
			action();
		}
		catch (COMException ex)
		{
			e = new PlazaException(ResourceStrings.DecodeString(1600597940), ex);
			_onError(e);
		}
		catch (Exception ex)
		{
			e = ex;
			_onError(ex);
		}
		finally
		{
			finallyAction.SafeInvoke();
		}

		return e;
	}

	private void ForEach(Action<IGatewayConnection> action)
	{
		if (action == null)
			throw new ArgumentNullException(ResourceStrings.DecodeString(1600597909));

		_connections.SyncDo(d => d.ForEach(action));
	}

	private void FillAddress(IGatewayConnection conn)
	{
		if (Address() is IPEndPoint)
		{
			var ep = (IPEndPoint)Address();
			conn.SetHost(ep.Address.ToString());
			conn.SetPort((uint)ep.Port);
		}
		else if (Address() is DnsEndPoint)
		{
			var ep = (DnsEndPoint)Address();
			conn.SetHost(ep.Host);
			conn.SetPort((uint)ep.Port);
		}
		else
			throw new InvalidOperationException(ResourceStrings.DecodeString(1600607047));
	}

	protected override void DisposeNative()
	{
		// Closes all connections before clearing the list; worker threads still try to remove
		// their own connection when their loops end.
		Disconnect();
		_connections.Clear();
	}

	private void UpdateAppName(IGatewayConnection conn)
	{
		conn.SetAppName(GetFullAppName());
	}
}
