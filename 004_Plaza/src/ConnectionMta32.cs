/*
 * Adapts the 32-bit gateway's CP2ConnectionClass to IGatewayConnection by forwarding each getter,
 * setter and action to the wrapped Connection field. DataStreamAdapter reads that field directly
 * when it attaches a stream. State-change subscribers are held in one multicast delegate, which is
 * updated without locks and invoked through RaiseStatusChanged.
 */
using System;
using System.Threading;

using Ecng.Common;

using P2ClientGateMTA32;

sealed class ConnectionMta32 : IGatewayConnection
{
	/// <summary>
	/// Internal so that the 32-bit stream adapter in the same assembly can pass the native
	/// connection object to its Open call.
	/// </summary>
	internal readonly CP2ConnectionClass Connection;

	private Action<IGatewayConnection, ConnectionStates> _statusChanged;

	public void Reconnect()
	{
		Connection.Login();
	}

	public long Open()
	{
		return Connection.Connect();
	}

	public void Connect()
	{
		Connection.Logout();
	}

	public void Disconnect()
	{
		Connection.Disconnect();
	}

	public string ResolveService(string serviceName)
	{
		return Connection.ResolveService(serviceName);
	}

	public void SetTimeout(TimeSpan timeout)
	{
		uint ev;
		// Runs one ProcessMessage pass and discards the returned event code. The timeout is cut to
		// whole milliseconds, so 1.5 s becomes 1500 and 0.9 ms becomes 0.
		Connection.ProcessMessage(out ev, (uint)timeout.TotalMilliseconds);
	}

	public ConnectionStates GetState()
	{
		// Casts the native status number directly, so TConnectionStatus and ConnectionStates must
		// keep matching values.
		return (ConnectionStates)Connection.Status;
	}

	public long GetSequenceNumberByName(string address)
	{
		return Connection.Connect2(address);
	}

	public string GetHost()
	{
		return Connection.Host;
	}

	public void SetHost(string value)
	{
		Connection.Host = value;
	}

	public uint GetPort()
	{
		return Connection.Port;
	}

	public void SetPort(uint value)
	{
		Connection.Port = value;
	}

	public string GetLogin()
	{
		return Connection.AppName;
	}

	public void SetLogin(string value)
	{
		Connection.AppName = value;
	}

	public void SetPassword(string value)
	{
		Connection.Password = value;
	}

	public string GetAppName()
	{
		return Connection.LoginStr;
	}

	public void SetAppName(string value)
	{
		Connection.LoginStr = value;
	}

	public void AddStateChangedHandler(Action<IGatewayConnection, ConnectionStates> value)
	{
		Action<IGatewayConnection, ConnectionStates> prev;
		var cur = _statusChanged;

		// Compare-and-swap loop: it combines from a snapshot and publishes the result only if no
		// other thread replaced the field in the meantime. Otherwise it retries with the newer
		// value, so concurrent adds are not lost.
		do
		{
			prev = cur;
			var comb = (Action<IGatewayConnection, ConnectionStates>)Delegate.Combine(prev, value);
			cur = Interlocked.CompareExchange(ref _statusChanged, comb, prev);
		}
		while (cur != prev);
	}

	public void RemoveStateChangedHandler(Action<IGatewayConnection, ConnectionStates> value)
	{
		Action<IGatewayConnection, ConnectionStates> prev;
		var cur = _statusChanged;

		// Same retry loop as adding. Removing a handler that was never added leaves the list
		// unchanged, and removing the last one sets the field to null.
		do
		{
			prev = cur;
			var comb = (Action<IGatewayConnection, ConnectionStates>)Delegate.Remove(prev, value);
			cur = Interlocked.CompareExchange(ref _statusChanged, comb, prev);
		}
		while (cur != prev);
	}

	public void RaiseStatusChanged(ConnectionStates state)
	{
		// The field is read once as the argument, so handlers added while the invocation runs are
		// not called until the next raise.
		DelegateHelper.SafeInvoke(_statusChanged, this, state);
	}

	private void OnStatusChanged(CP2Connection sender, TConnectionStatus status)
	{
		RaiseStatusChanged((ConnectionStates)status);
	}
}
