/*
 * Exposes a client-gate connection object through the IClientGateway and IStreamSession
 * interfaces, forwarding each call to the underlying native connection. Connecting goes through
 * the base class's OnConnect, and logging in goes through Connect3. Table streams are created as
 * adapters bound to the same connection. Open logs out when connected and then disconnects, and
 * disposal runs it before the base cleanup.
 */
using System.Collections.Generic;

using Ecng.Common;

using StockSharp.Plaza;
using StockSharp.Plaza.Metadata;

internal sealed class PlazaConnection : ConnectionBase<P2ClientGateMTA32.CP2ConnectionClass>, IClientGateway, IStreamSession
{
	public PlazaConnection(IConnectionSettings settings)
		: base(settings)
	{
	}

	ConnectionState2 IStreamSession.GetState()
	{
		return ConnectionStateConverter.FromConnectionState(((IClientGateway)this).GetConnectionSettings());
	}

	void IClientGateway.Connect3()
	{
		Connection.Login();
	}

	void IStreamSession.Close()
	{
		CloseConnection();
	}

	protected override void OnConnect(string serviceAddress)
	{
		if (serviceAddress == null)
		{
			Connection.Connect();
			return;
		}

		Connection.Connect2(serviceAddress);
	}

	void IClientGateway.Disconnect2()
	{
		Connection.Logout();
	}

	public void Open()
	{
		// Logout is attempted only while connected; Disconnect runs in either case.
		if (IsConnected)
			Connection.Logout();

		Connection.Disconnect();
	}

	string IClientGateway.ResolveName(string serviceAddress)
	{
		return Connection.ResolveService(serviceAddress);
	}

	void IStreamSession.ReconnectWithDelay(uint timeOut)
	{
		uint id;
		// Calls ProcessMessage with the given timeout and discards the id it returns.
		Connection.ProcessMessage(out id, timeOut);
	}

	IPlazaTableStream IStreamSession.CreateTableStream(PlazaStream plazaStream, IEnumerable<PlazaTable> tableSet)
	{
		return new PlazaStreamAdapter(Connection, plazaStream, tableSet);
	}

	ConnectionState IClientGateway.GetConnectionSettings()
	{
		return (ConnectionState)Connection.Status;
	}

	System.Net.EndPoint IClientGateway.GetEndPoint()
	{
		// Builds a host:port string, e.g. host localhost and port 4001 give "localhost:4001", and
		// converts it to an EndPoint.
		return $@"{Connection.Host}:{Connection.Port}".To<System.Net.EndPoint>();
	}

	void IClientGateway.SetEndPoint(System.Net.EndPoint value)
	{
		Connection.Host = value.GetHost();
		Connection.Port = (uint)value.GetPort();
	}

	string IClientGateway.GetAppName()
	{
		return Connection.AppName;
	}

	void IClientGateway.SetLogin(string value)
	{
		Connection.AppName = value;
	}

	void IClientGateway.SetPassword(string value)
	{
		Connection.Password = value;
	}

	string IClientGateway.GetLogin()
	{
		return Connection.LoginStr;
	}

	void IClientGateway.SetHost(string value)
	{
		Connection.LoginStr = value;
	}

	protected override void DisposeManaged()
	{
		// Open runs first so the native connection is logged out and disconnected before base
		// disposal.
		Open();

		base.DisposeManaged();
	}
}
