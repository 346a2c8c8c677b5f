/*
 * Wraps the native CP2ConnectionClass returned by GetNative() as both a client gateway and a
 * stream session, with each interface member forwarding to a native call or property. Disposal
 * calls Open, which logs out if logged in and then disconnects, before the base cleanup runs.
 */
using System.Collections.Generic;
using System.Net;

using Ecng.Common;

using P2ClientGateMTA64;

using StockSharp.Plaza;
using StockSharp.Plaza.Metadata;

sealed class P2ClientConnection : ConnectionBase<CP2ConnectionClass>, IClientGateway, IStreamSession
{
	public P2ClientConnection(IConnectionSettings settings) : base(settings)
	{
	}

	ConnectionState2 IStreamSession.GetState()
	{
		// The native Status is cast to ConnectionState by GetConnectionSettings, then
		// ConnectionStateConverter maps that to ConnectionState2.
		return ConnectionStateConverter.Convert(((IClientGateway)this).GetConnectionSettings());
	}

	void IStreamSession.Close()
	{
		Shutdown();
	}

	/// <summary>
	/// A null serviceAddress uses the plain Connect; any other value, including an empty string, goes to
	/// Connect2.
	/// </summary>
	protected override void ConnectTo(string serviceAddress)
	{
		if (serviceAddress is null)
			GetNative().Connect();
		else
			GetNative().Connect2(serviceAddress);
	}

	public void Open()
	{
		// Logout is sent only while logged in; Disconnect runs either way.
		if (IsLoggedIn())
			GetNative().Logout();

		GetNative().Disconnect();
	}

	void IClientGateway.Connect3()
	{
		GetNative().Login();
	}

	void IClientGateway.Disconnect2()
	{
		GetNative().Logout();
	}

	string IClientGateway.ResolveName(string serviceId)
	{
		return GetNative().ResolveService(serviceId);
	}

	void IStreamSession.ReconnectWithDelay(uint timeout)
	{
		// Passes timeout straight to the native ProcessMessage and discards its out result.
		GetNative().ProcessMessage(out _, timeout);
	}

	IPlazaTableStream IStreamSession.CreateTableStream(PlazaStream owner, IEnumerable<PlazaTable> tables)
	{
		return new PlazaDataStream(GetNative(), owner, tables);
	}

	ConnectionState IClientGateway.GetConnectionSettings()
	{
		return (ConnectionState)GetNative().Status;
	}

	EndPoint IClientGateway.GetEndPoint() => $"{GetNative().Host}{StringDecoder.DecodeString(-1919197098)}{GetNative().Port}".To<EndPoint>();

	void IClientGateway.SetEndPoint(EndPoint value)
	{
		GetNative().Host = value.GetHost();
		GetNative().Port = (uint)value.GetPort();
	}

	string IClientGateway.GetAppName() => GetNative().AppName;

	void IClientGateway.SetLogin(string value) => GetNative().AppName = value;

	void IClientGateway.SetPassword(string value) => GetNative().Password = value;

	string IClientGateway.GetLogin() => GetNative().LoginStr;

	void IClientGateway.SetHost(string value) => GetNative().LoginStr = value;

	protected override void DisposeManaged()
	{
		// Runs before base.DisposeManaged, so logout and disconnect reach the native object before
		// the base class's own disposal.
		Open();
		base.DisposeManaged();
	}
}
