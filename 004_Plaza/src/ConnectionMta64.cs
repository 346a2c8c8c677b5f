/*
 * Adapts the 64-bit gateway's CP2ConnectionClass to IGatewayConnection, passing each getter,
 * setter and action to the wrapped Connection field. BlMessage casts connections to this type to
 * reach that native object when sending. State-change subscribers share one multicast delegate,
 * which is changed through lock-free compare-and-swap loops and raised by RaiseStatusChanged.
 */
using System;
using System.Threading;

using Ecng.Common;

using P2ClientGateMTA64;

sealed class ConnectionMta64 : IGatewayConnection
{
	/// <summary>
	/// Internal so that BlMessage can hand the native connection to SendAsync2 and Send.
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
		// Performs a single ProcessMessage pass and ignores the event code it returns. The
		// TimeSpan is truncated to whole milliseconds; for example, 250.7 ms becomes 250.
		Connection.ProcessMessage(out ev, (uint)timeout.TotalMilliseconds);
	}

	public ConnectionStates GetState()
	{
		// A plain numeric cast, so the native status enumeration and ConnectionStates must stay
		// aligned value for value.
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

		// Builds the new delegate from a snapshot and installs it only if the field still holds
		// that snapshot. If another thread won the race, the loop retries, so no subscription is
		// dropped.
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

		// Mirrors the add loop. An unknown handler leaves the delegate as it was, and removing the
		// final handler leaves the field null.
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
		// Passes the delegate as it is at this moment; subscriptions made during the call take
		// effect on the next raise.
		DelegateHelper.SafeInvoke(_statusChanged, this, state);
	}

	private void OnStatusChanged(CP2Connection sender, TConnectionStatus status)
	{
		RaiseStatusChanged((ConnectionStates)status);
	}
}
