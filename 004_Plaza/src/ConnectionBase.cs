using System.Net;

using Ecng.Common;

/// <summary>
/// What one connection thread needs: the router address, the application name and the thread's own
/// gateway connection.
/// </summary>
internal interface IConnectionSettings
{
	EndPoint GetAddress();

	string GetAppName();

	IStreamSession GetConnection();

	string GetLocalIp();

	bool IsIPv6();
}

/// <summary>
/// Base of the two COM connections: holds the native connection object and connects it to the
/// address and application name of the settings.
/// </summary>
internal abstract class ConnectionBase<TNative> : Disposable
	where TNative : class, new()
{
	private readonly TNative _native = new TNative();

	protected ConnectionBase(IConnectionSettings settings)
	{
		((IClientGateway)this).SetEndPoint(settings.GetAddress());
		((IClientGateway)this).SetLogin(settings.GetAppName());
	}

	public TNative Connection => _native;

	public TNative GetNative() => _native;

	public bool IsConnected => IsLoggedIn();

	public bool IsLoggedIn() => ((IClientGateway)this).GetConnectionSettings().HasFlag(ConnectionState.Connected);

	/// <summary>
	/// Connects to the router and logs in.
	/// </summary>
	public void CloseConnection() => Shutdown();

	/// <summary>
	/// Connects to the router and logs in.
	/// </summary>
	public void Shutdown()
	{
		OnConnect(null);
		((IClientGateway)this).Connect3();
	}

	protected virtual void OnConnect(string address) => ConnectTo(address);

	protected virtual void ConnectTo(string address)
	{
	}
}

/// <summary>
/// Maps gateway and stream states onto <see cref="ConnectionState2"/>.
/// </summary>
internal static class ConnectionStateConverter
{
	public static ConnectionState2 Convert(ConnectionState state) => FromConnectionState(state);

	/// <summary>
	/// Error flags win over the rest, then the transitional ones; connected is active.
	/// </summary>
	public static ConnectionState2 FromConnectionState(ConnectionState state)
	{
		if ((state & (ConnectionState.Invalid | ConnectionState.RouterLoginFailed | ConnectionState.RouterNoConnect)) != 0)
			return ConnectionState2.Error;

		if ((state & (ConnectionState.Busy | ConnectionState.RouterReconnecting)) != 0)
			return ConnectionState2.Opening;

		return state.HasFlag(ConnectionState.Connected) ? ConnectionState2.Active : ConnectionState2.Closed;
	}

	public static ConnectionState2 FromStreamState(ReplicationState state)
	{
		switch (state)
		{
			case ReplicationState.Closed:
				return ConnectionState2.Closed;
			case ReplicationState.Error:
				return ConnectionState2.Error;
			case ReplicationState.ReOpenned:
				return ConnectionState2.Opening;
			default:
				return ConnectionState2.Active;
		}
	}

	public static ConnectionState2 FromStreamState(P2ClientGateMTA64.TDataStreamState state) => FromStreamState((ReplicationState)state);

	public static ConnectionState2 ToConnectionState(ReplicationState state) => FromStreamState(state);

	public static ConnectionState2 ToConnectionState(P2ClientGateMTA32.TDataStreamState state) => FromStreamState((ReplicationState)state);
}
