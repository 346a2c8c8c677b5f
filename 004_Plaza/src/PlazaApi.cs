/*
 * Declares the contracts and enumerations for a connection layer: message and state codes, a
 * stream session that opens, closes and reconnects, and a factory that extends that session to
 * open named sessions and transaction senders. A gateway type holds endpoint, login, password and
 * host settings, and table streams report through paired Add/Remove handler registrations. Typed
 * value sources sit on top of boxed ones, and named data stores load and send data by revision.
 */
using System;
using System.Collections.Generic;
using System.Net;

using PlazaTable = StockSharp.Plaza.Metadata.PlazaTable;
using PlazaStream = StockSharp.Plaza.PlazaStream;
using Transaction = StockSharp.Plaza.Transaction;
using MessageDispatcher = StockSharp.Plaza.Native.ClientGate.MessageDispatcher;

/// <summary>
/// Backed by uint, so an unsigned message code converts with a plain cast; the members are not
/// contiguous, so an arbitrary code may match none of them.
/// </summary>
internal enum MessageType : uint
{
	MsgOpen = 256u,
	MsgClose = 257u,
	MsgTime = 258u,
	MsgData = 272u,
	MsgStreamData = 288u,
	MsgTnBegin = 512u,
	MsgTnCommit = 528u,
	MsgP2MQTimeout = 4097u,
	MsgP2ReplLifeNum = 4368u,
	MsgP2ReplClearDeleted = 4369u,
	MsgP2ReplOnline = 4370u,
	MsgP2ReplReplState = 4373u,
}

/// <summary>
/// Returned both for connections and by IPlazaTableStream.GetReplicationState, while
/// ReplicationState is a separate enumeration.
/// </summary>
internal enum ConnectionState2
{
	Closed = 0,
	Error = 1,
	Opening = 2,
	Active = 3,
}

internal enum ReplicationState
{
	Closed = 0,
	LocalSnapshot = 1,
	RemoveSnapshot = 2,
	Online = 3,
	Complete = 4,
	ReOpenned = 5,
	Error = 6,
}

internal interface IConnectionBase : IDisposable
{
	ConnectionState2 GetConnectionState();
	void Connect(string name);
	void Start();
}

internal interface ISessionConnection : IConnectionBase, IDisposable
{
	PlazaTableSet GetTableSet();
	void AddSessionHandler(Action<PlazaMessage> handler);
	void RemoveSessionHandler(Action<PlazaMessage> handler);
}

internal interface ITransactionSender : IConnectionBase, IDisposable
{
	PlazaTableSet GetOrderChannel();
	void Write(Transaction transaction);
}

internal interface IStreamSession : IDisposable
{
	ConnectionState2 GetState();
	void Open();
	void Close();
	void ReconnectWithDelay(uint delay);
	IPlazaTableStream CreateTableStream(PlazaStream stream, IEnumerable<PlazaTable> tables);
}

/// <summary>
/// Because the factory is itself an IStreamSession, the object that opens sessions and senders by
/// name also carries the Open, Close and reconnect lifecycle.
/// </summary>
internal interface IConnectionFactory : IStreamSession, IDisposable
{
	ISessionConnection OpenSession(string name);
	ITransactionSender CreateSender(string name);
}

/// <summary>
/// Login has a getter and a setter, but the password can only be set.
/// </summary>
internal interface IClientGateway : IStreamSession, IDisposable
{
	ConnectionState GetConnectionSettings();
	EndPoint GetEndPoint();
	void SetEndPoint(EndPoint endPoint);
	string GetLogin();
	void SetLogin(string login);
	void SetPassword(string password);
	string GetAppName();
	void SetHost(string host);
	string ResolveName(string name);
	void Connect3();
	void Disconnect2();
}

/// <summary>
/// Every notification is exposed as an Add/Remove pair; table updates pass a long with the table,
/// and record callbacks pass an IValueLookup.
/// </summary>
internal interface IPlazaTableStream : IDisposable
{
	void ResumeReplication();
	void Open();
	ConnectionState2 GetReplicationState();
	void AddOpenedHandler(Action handler);
	void RemoveOpenedHandler(Action handler);
	void AddClosedHandler(Action handler);
	void RemoveClosedHandler(Action handler);
	void AddTableUpdateHandler(Action<PlazaTable, long> handler);
	void RemoveTableUpdateHandler(Action<PlazaTable, long> handler);
	void AddStateChangedHandler(Action<ConnectionState2> handler);
	void RemoveStateChangedHandler(Action<ConnectionState2> handler);
	void AddTableRecordHandler(Action<PlazaTable, IValueLookup> handler);
	void RemoveTableRecordHandler(Action<PlazaTable, IValueLookup> handler);
	void AddErrorCodeHandler(Action<int> handler);
	void RemoveErrorCodeHandler(Action<int> handler);
	void AddFinishedHandler(Action handler);
	void RemoveFinishedHandler(Action handler);
}

internal interface IBoxedValue
{
	bool HasValue();
	object GetBoxedValue();
	void Reset();
}

internal interface IValueHolder
{
	IBoxedValue GetValueHolder();
}

/// <summary>
/// The `new` typed GetBoxedValue hides the object-returning one, so callers that go through
/// IBoxedValue still receive the boxed object.
/// </summary>
internal interface IValueSource<T> : IBoxedValue, IRefreshable
{
	new T GetBoxedValue();
}

/// <summary>
/// Uses the same hiding pattern, narrowing IValueHolder's IBoxedValue result to
/// IValueSource&lt;T&gt;.
/// </summary>
internal interface IRequestHandler<T> : IValueHolder
{
	new IValueSource<T> GetValueHolder();
}

internal interface IStorageProvider
{
	void StoreValue(string key, string value);
	IDataStore CreateMessage(string name);
}

internal interface IDataStore
{
	string GetName();
	void SetName(string name);
	void SetProperty(string name, object value);
	object GetProperty(string name);
	/// <summary>
	/// Load takes a session, a revision, a dispatcher and an id, while Send returns an IDataStore.
	/// </summary>
	void Load(IStreamSession session, long revision, MessageDispatcher dispatcher, long id);
	IDataStore Send(IStreamSession session, long revision);
}
