/*
 * Wraps a native replication data stream for one PlazaStream and its tables, turning native
 * callbacks into private events. Callers attach to these events through Add/Remove handler pairs.
 * The constructor builds the stream from the PlazaStream's name, replication type and config file,
 * then subscribes to the native events. Open seeds the life number and each table's next revision
 * before opening on the shared connection. The online state goes to the finished handlers instead
 * of the state-changed ones, and disposal closes the stream through ResumeReplication.
 */
using System;
using System.Collections.Generic;

using Ecng.Common;

using StockSharp.Plaza;
using StockSharp.Plaza.Metadata;

internal sealed class PlazaDataStream : Disposable, IPlazaTableStream
{

	private readonly P2ClientGateMTA64.CP2ConnectionClass _connection;
	private readonly P2ClientGateMTA64.CP2DataStream _dataStream;
	private readonly PlazaStream _plazaStream;
	private readonly IEnumerable<PlazaTable> _tableSet;

	/// <summary>
	/// These events are raised directly without a null check, so a handler must be attached before
	/// the matching native callback fires.
	/// </summary>
	private event Action DataBegin;
	private event Action DataEnd;
	private event Action<PlazaTable, long> TableRevisionChanged;
	private event Action<ConnectionState2> StateChanged;
	private event Action<PlazaTable, IValueLookup> NewMessage;
	private event Action<int> LifeNumChanged;
	private event Action Online;

	public PlazaDataStream(P2ClientGateMTA64.CP2ConnectionClass connection, PlazaStream stream, IEnumerable<PlazaTable> tables)
	{
		_connection = connection;
		_plazaStream = stream;
		_tableSet = tables;

		_dataStream = new P2ClientGateMTA64.CP2DataStreamClass { StreamName = stream.Name, type = (P2ClientGateMTA64.TRequestType)stream.ReplicationType, TableSet = new P2ClientGateMTA64.CP2TableSetClass() };
		// The table set is initialised from the stream's config file together with its status
		// text.
		_dataStream.TableSet.InitFromIni2(stream.ConfigFileName, stream.GetStatusText());

		_dataStream.StreamDataBegin += OnDataBegin;
		_dataStream.StreamDataEnd += OnDataEnd;
		_dataStream.StreamStateChanged += OnStateChanged;
		_dataStream.StreamLifeNumChanged += OnLifeNumChanged;
		// Deletion notifications feed the table-revision handlers, and insertions feed the record
		// handlers.
		_dataStream.StreamDataDeleted += OnTableUpdate;
		_dataStream.StreamDataInserted += OnRecord;
	}

	public ConnectionState2 GetReplicationState()
	{
		return ConnectionStateConverter.FromStreamState(GetStreamState());
	}

	public void ResumeReplication()
	{
		_dataStream.Close();
	}

	public void Open()
	{
		// The life number and per-table revisions are written before the native Open call, so they
		// are in place when the stream opens.
		_dataStream.TableSet.LifeNum = _plazaStream.GetRevision();

		foreach (var table in _tableSet)
			_dataStream.TableSet.set_rev(table.Name, table.GetNextRevision());

		_dataStream.Open(_connection);
	}

	public PlazaStreamReplicationTypes GetReplicationType()
	{
		return (PlazaStreamReplicationTypes)_dataStream.type;
	}

	public void SetReplicationType(PlazaStreamReplicationTypes value)
	{
		_dataStream.type = (P2ClientGateMTA64.TRequestType)value;
	}

	public ReplicationState GetStreamState()
	{
		return (ReplicationState)_dataStream.State;
	}

	public void AddOpenedHandler(Action handler)
	{
		DataBegin += handler;
	}

	public void RemoveOpenedHandler(Action handler)
	{
		DataBegin -= handler;
	}

	public void AddClosedHandler(Action handler)
	{
		DataEnd += handler;
	}

	public void RemoveClosedHandler(Action handler)
	{
		DataEnd -= handler;
	}

	public void AddTableUpdateHandler(Action<PlazaTable, long> handler)
	{
		TableRevisionChanged += handler;
	}

	public void RemoveTableUpdateHandler(Action<PlazaTable, long> handler)
	{
		TableRevisionChanged -= handler;
	}

	public void AddStateChangedHandler(Action<ConnectionState2> handler)
	{
		StateChanged += handler;
	}

	public void RemoveStateChangedHandler(Action<ConnectionState2> handler)
	{
		StateChanged -= handler;
	}

	public void AddTableRecordHandler(Action<PlazaTable, IValueLookup> handler)
	{
		NewMessage += handler;
	}

	public void RemoveTableRecordHandler(Action<PlazaTable, IValueLookup> handler)
	{
		NewMessage -= handler;
	}

	/// <summary>
	/// Error-code handlers receive the new life number reported by StreamLifeNumChanged.
	/// </summary>
	public void AddErrorCodeHandler(Action<int> handler)
	{
		LifeNumChanged += handler;
	}

	public void RemoveErrorCodeHandler(Action<int> handler)
	{
		LifeNumChanged -= handler;
	}

	public void AddFinishedHandler(Action handler)
	{
		Online += handler;
	}

	public void RemoveFinishedHandler(Action handler)
	{
		Online -= handler;
	}

	protected override void DisposeManaged()
	{
		ResumeReplication();

		base.DisposeManaged();
	}

	private void OnDataBegin(P2ClientGateMTA64.CP2DataStream sender)
	{
		DataBegin();
	}

	private void OnDataEnd(P2ClientGateMTA64.CP2DataStream sender)
	{
		DataEnd();
	}

	private void OnStateChanged(P2ClientGateMTA64.CP2DataStream sender, P2ClientGateMTA64.TDataStreamState state)
	{
		// The online state is reported only to the finished handlers, so state-changed handlers
		// never see it.
		if (state == P2ClientGateMTA64.TDataStreamState.DS_STATE_ONLINE)
		{
			Online();
			return;
		}

		StateChanged(ConnectionStateConverter.FromStreamState(state));
	}

	private void OnLifeNumChanged(P2ClientGateMTA64.CP2DataStream sender, int newLifeNum)
	{
		LifeNumChanged(newLifeNum);
	}

	private void OnTableUpdate(P2ClientGateMTA64.CP2DataStream sender, string tname, long newValue)
	{
		// Maps the native value to a revision: long.MaxValue becomes 0, and any other value N
		// becomes N - 1, e.g. 500 becomes 499.
		TableRevisionChanged(_plazaStream.Tables[tname], newValue == long.MaxValue ? 0 : (newValue - 1));
	}

	private void OnRecord(P2ClientGateMTA64.CP2DataStream sender, string tableName, P2ClientGateMTA64.CP2Record record)
	{
		// Each inserted record is wrapped in a RecordValueAccessor and reported together with its
		// table, looked up by name.
		NewMessage(_plazaStream.Tables[tableName], new RecordValueAccessor(record));
	}
}
