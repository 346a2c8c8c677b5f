/*
 * Declares the internal abstractions the Plaza connector codes against. A gateway connection holds
 * host, port, credentials and application name, reports its state through a handler. Streams
 * attach to such a connection and report loading, readiness, records, rows, messages, updates,
 * state changes and errors through add/remove handler pairs. Gateway messages carry named fields
 * and are sent either synchronously, returning the reply, or asynchronously with replies delivered
 * through a MessageDispatcher. Message readers expose fields by index, which is looked up by name
 * first.
 */
using System;
using System.Collections.Generic;

using StockSharp.Plaza;
using StockSharp.Plaza.Wrappers;

internal interface IMessageFactory
{
	void SetOption(string name, string value);
	IGatewayMessage CreateMessage(string messageName);
}

internal interface ISessionSettings
{
	void SetProperty(string name, string value);
	int GetIntProperty();
	void SetIntProperty(int value);
	void SetLongProperty(string name, long value);
}

/// <summary>
/// A stream is attached to a gateway connection before it is opened, and every event handler kind
/// has a matching Remove method taking the handler to detach.
/// </summary>
internal interface IPlazaStream
{
	void Open2();
	void Attach(IGatewayConnection connection);
	string GetStreamKey();
	void SetStreamKey(string key);
	PlazaStreamReplicationTypes GetReplicationTypes();
	void SetReplicationTypes(PlazaStreamReplicationTypes types);

	string StreamName { get; set; }

	StreamState GetStreamState();
	ISessionSettings GetSettings();
	void SetSettings(ISessionSettings settings);

	void AddLoadedHandler(Action<IPlazaStream> handler);
	void RemoveLoadedHandler(Action<IPlazaStream> handler);
	void AddReadyHandler(Action<IPlazaStream> handler);
	void RemoveReadyHandler(Action<IPlazaStream> handler);
	void AddRecordHandler(Action<IPlazaStream, string, long> handler);
	void RemoveRecordHandler(Action<IPlazaStream, string, long> handler);
	void AddRowHandler(Action<IPlazaStream, string, long, IMessageReader> handler);
	void RemoveRowHandler(Action<IPlazaStream, string, long, IMessageReader> handler);
	void AddStateChangedHandler(Action<IPlazaStream, StreamState> handler);
	void RemoveStateChangedHandler(Action<IPlazaStream, StreamState> handler);
	void AddMessageHandler(Action<IPlazaStream, string, IMessageReader> handler);
	void RemoveMessageHandler(Action<IPlazaStream, string, IMessageReader> handler);
	void AddUpdateHandler(Action<IPlazaStream, string, long, IMessageReader> handler);
	void RemoveUpdateHandler(Action<IPlazaStream, string, long, IMessageReader> handler);
	void AddErrorHandler(Action<IPlazaStream, int> handler);
	void RemoveErrorHandler(Action<IPlazaStream, int> handler);
}

internal interface IGatewayMessage
{
	string GetTypeName();
	void SetTypeName(string name);
	void SetField(string name, object value);
	object GetField(string name);
	/// <summary>
	/// The userId is handed back unchanged as the last argument of the dispatcher's reply callback;
	/// TransactionManager passes the transaction id here to find the request again.
	/// </summary>
	void SendAsync(IGatewayConnection connection, long timeout, MessageDispatcher dispatcher, long userId);
	/// <summary>
	/// Blocks until the reply arrives or the timeout elapses and returns the reply message.
	/// </summary>
	IGatewayMessage Send(IGatewayConnection connection, long timeout);
}

/// <summary>
/// Each value is a separate bit, so a state can combine a local and a router status, e.g. Connected
/// | RouterConnected = 2 + 262144 = 262146; an equality test against one value matches only when no
/// other bit is set.
/// </summary>
[Flags]
internal enum ConnectionStates
{
	Disconnected = 1,
	Connected = 2,
	Invalid = 4,
	Busy = 8,
	RouterDisconnected = 65536,
	RouterReconnecting = 131072,
	RouterConnected = 262144,
	RouterLoginFailed = 524288,
	RouterNoConnect = 1048576,
}

/// <summary>
/// Static name-, code- and tag-keyed maps to integer indexes, shared by the whole process rather
/// than held per instance.
/// </summary>
internal sealed class FieldIndexes
{
	internal static Dictionary<string, int> NameIndexes;
	internal static Dictionary<string, int> CodeIndexes;
	internal static Dictionary<string, int> TagIndexes;
}

internal interface IGatewayConnection
{
	string GetHost();
	void SetHost(string host);
	uint GetPort();
	void SetPort(uint port);
	string GetLogin();
	void SetLogin(string login);
	void SetPassword(string password);
	string GetAppName();
	void SetAppName(string appName);
	ConnectionStates GetState();
	void Connect();
	void Disconnect();
	void Reconnect();
	long GetSequenceNumber();
	long GetSequenceNumberByName(string name);
	string GetParameter(string name);
	void SetTimeout(TimeSpan timeout);
	void AddStateChangedHandler(Action<IGatewayConnection, ConnectionStates> handler);
	void RemoveStateChangedHandler(Action<IGatewayConnection, ConnectionStates> handler);
}

internal enum StreamState
{
	Closed = 0,
	LocalSnapshot = 1,
	RemoveSnapshot = 2,
	Online = 3,
	Complete = 4,
	ReOpenned = 5,
	Error = 6,
}

internal interface IMessageReader
{
	/// <summary>
	/// Returns an int while GetFieldValue takes a uint, so an index obtained here must be cast
	/// before reading the value.
	/// </summary>
	int GetFieldIndex(string name);
	object GetFieldValue(uint index);
}
