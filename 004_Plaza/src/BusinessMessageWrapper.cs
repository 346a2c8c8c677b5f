/*
 * Adapts a client-gate business message to the IDataStore interface. The store's name maps to the
 * message's destination address, and its properties map to message fields. Load sends
 * asynchronously and hands the reply to the given dispatcher with the user parameter. Send blocks
 * and wraps the reply in a new wrapper.
 */
using System;

using StockSharp.Localization;
using StockSharp.Plaza.Native.ClientGate;

internal sealed class BusinessMessageWrapper : IDataStore
{
	private readonly P2ClientGateMTA64.CP2BLMessage _message;

	public BusinessMessageWrapper(P2ClientGateMTA64.CP2BLMessage message)
	{
		_message = message;
	}

	string IDataStore.GetName()
	{
		return _message.DestAddr;
	}

	void IDataStore.SetName(string value)
	{
		_message.DestAddr = value;
	}

	void IDataStore.SetProperty(string name, object value)
	{
		_message.set_Field(name, value);
	}

	object IDataStore.GetProperty(string name)
	{
		return _message.get_Field(name);
	}

	void IDataStore.Load(IStreamSession connection, long timeOut, MessageDispatcher messageDispatcher, long userParam)
	{
		var clientConnection = (P2ClientConnection)connection;

		// Negative timeouts are rejected because the value is cast to uint for the native call.
		if (timeOut < 0)
			throw new ArgumentException(LocalizedStrings.Str2796, nameof(timeOut));

		_message.SendAsync2((P2ClientGateMTA64.CP2Connection)clientConnection.Connection, (uint)timeOut, messageDispatcher, userParam);
	}

	IDataStore IDataStore.Send(IStreamSession connection, long timeOut)
	{
		var clientConnection = (P2ClientConnection)connection;

		if (timeOut < 0)
			throw new ArgumentException(LocalizedStrings.Str2796, nameof(timeOut));

		return new BusinessMessageWrapper(_message.Send((P2ClientGateMTA64.CP2Connection)clientConnection.Connection, (uint)timeOut));
	}
}
