/*
 * Wraps a 64-bit gateway CP2BLMessage behind IGatewayMessage. The message type name is read from
 * and written to the native DestAddr, and fields pass straight through by key. Both send paths
 * cast the connection to ConnectionMta64, reject negative user IDs and narrow them to uint. Send
 * wraps the reply in a new BlMessage.
 */
using System;

using P2ClientGateMTA64;

using StockSharp.Plaza.Wrappers;

sealed class BlMessage : IGatewayMessage
{
	private readonly CP2BLMessage _message;

	public BlMessage(CP2BLMessage message)
	{
		_message = message;
	}

	string IGatewayMessage.GetTypeName()
	{
		return _message.DestAddr;
	}

	void IGatewayMessage.SetTypeName(string value)
	{
		_message.DestAddr = value;
	}

	void IGatewayMessage.SetField(string key, object value)
	{
		_message.set_Field(key, value);
	}

	object IGatewayMessage.GetField(string key)
	{
		return _message.get_Field(key);
	}

	void IGatewayMessage.SendAsync(IGatewayConnection connection, long userID, MessageDispatcher tag, long requestId)
	{
		// The cast throws InvalidCastException for any other IGatewayConnection, such as a
		// ConnectionMta32.
		var cxn = (ConnectionMta64)connection;

		// Checked before the uint cast, because an unchecked cast would turn a negative ID into a
		// large one; for example, -1 would become 4294967295.
		if (userID < 0)
			throw new ArgumentException(ResourceStrings.DecodeString(1600645658), ResourceStrings.DecodeString(1600646055));

		_message.SendAsync2(cxn.Connection, (uint)userID, tag, requestId);
	}

	IGatewayMessage IGatewayMessage.Send(IGatewayConnection connection, long userID)
	{
		var cxn = (ConnectionMta64)connection;

		if (userID < 0)
			throw new ArgumentException(ResourceStrings.DecodeString(1600645658), ResourceStrings.DecodeString(1600646055));

		return new BlMessage(_message.Send(cxn.Connection, (uint)userID));
	}
}
