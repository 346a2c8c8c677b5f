/*
 * Wraps a native 32-bit gateway message behind IGatewayMessage. The type name maps onto the native
 * destination address, and field access and sends are forwarded to the native object.
 */
using System;

using StockSharp.Localization;
using StockSharp.Plaza.Wrappers;

using Native = P2ClientGateMTA32;

internal sealed class P2MessageAdapter : IGatewayMessage
{
	private readonly Native.CP2BLMessage NativeMsg;

	public P2MessageAdapter(Native.CP2BLMessage nativeObj) => NativeMsg = nativeObj;

	string IGatewayMessage.GetTypeName() => ((Native.IP2BLMessage)NativeMsg).DestAddr;

	void IGatewayMessage.SetTypeName(string value) => ((Native.IP2BLMessage)NativeMsg).DestAddr = value;

	void IGatewayMessage.SetField(string name, object value) => ((Native.IP2BLMessage)NativeMsg).set_Field(name, value);

	object IGatewayMessage.GetField(string name) => ((Native.IP2BLMessage)NativeMsg).get_Field(name);

	void IGatewayMessage.SendAsync(IGatewayConnection conn, long msgId, MessageDispatcher handler, long userData)
	{
		// The connection must be the 32-bit implementation; any other IGatewayConnection makes
		// this cast throw.
		var c = (ConnectionMta32)conn;

		// Negative ids are rejected because the uint cast would wrap them, e.g. -1 becoming
		// 4294967295.
		if (msgId < 0)
			throw new ArgumentException(LocalizedStrings.Str2627, nameof(msgId));

		((Native.IP2BLMessage)NativeMsg).SendAsync2((Native.CP2Connection)c.Connection, (uint)msgId, handler, userData);
	}		

	IGatewayMessage IGatewayMessage.Send(IGatewayConnection conn, long msgId)
	{
		var c = (ConnectionMta32)conn;

		if (msgId < 0)
			throw new ArgumentException(LocalizedStrings.Str2627, nameof(msgId));

		// The native reply is wrapped in a new adapter so callers stay on the interface.
		var n = ((Native.IP2BLMessage)NativeMsg).Send((Native.CP2Connection)c.Connection, (uint)msgId);
		return new P2MessageAdapter(n);
	}
}
