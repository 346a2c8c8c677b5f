/*
 * Adapts a native CP2DataStream to IPlazaTableStream. The constructor configures the stream from a
 * PlazaStream and its table-set file, then hooks the native events, which are forwarded to
 * delegate lists filled through the Add and Remove handler methods. Open seeds the life number and
 * per-table revisions before opening. Table deletes and inserts go through TableEventRelay, which
 * finds the table by name, and disposal closes the native stream.
 */
using System;
using System.Collections.Generic;

using Ecng.Common;

using P2ClientGateMTA32;

using StockSharp.Plaza;
using StockSharp.Plaza.Metadata;

/// <summary>
/// Обертка для потока P2ClientGateMTA32.CP2DataStream.
/// </summary>
sealed class PlazaStreamAdapter : Disposable, IPlazaTableStream
{
	private readonly CP2ConnectionClass _connection;
	private readonly CP2DataStream _stream;
	private readonly PlazaStream _plazaStream;
	private readonly IEnumerable<PlazaTable> _tables;

	private Action _dataBegin;
	private Action _dataEnd;
	private Action<PlazaTable, long> _clearDeleted;
	private Action<ConnectionState2> _stateChanged;
	private Action<PlazaTable, IValueLookup> _recordRead;
	private Action<int> _lifeNumberChanged;
	private Action _online;

	/// <summary>
	/// Only connection is checked for null. plazaStream is used right away, while tables is first
	/// enumerated in Open. The table set is loaded from plazaStream.ConfigFileName, the file that
	/// TableConfigWriter.WriteConfig writes.
	/// </summary>
	public PlazaStreamAdapter(CP2ConnectionClass connection, PlazaStream plazaStream, IEnumerable<PlazaTable> tables)
	{
		if (connection == null)
			throw new ArgumentNullException("connection");

		_connection = connection;
		_stream = new CP2DataStreamClass();
		_plazaStream = plazaStream;
		_tables = tables;

		_stream.StreamName = plazaStream.Name;
		_stream.type = (TRequestType)plazaStream.ReplicationType;
		_stream.TableSet = new CP2TableSetClass();
		_stream.TableSet.InitFromIni2(plazaStream.ConfigFileName, plazaStream.GetStatusText());

		_stream.StreamDataBegin += OnOpen;
		_stream.StreamDataEnd += OnClose;
		_stream.StreamStateChanged += OnStateChanged;
		_stream.StreamLifeNumChanged += OnLifeNumChanged;

		// Delete and insert events carry only a table name, so the relay keeps the PlazaStream to
		// look the table up in its Tables.
		var relay = new TableEventRelay { owner = this, stream = plazaStream };
		_stream.StreamDataDeleted += relay.OnTableUpdated;
		_stream.StreamDataInserted += relay.OnRecordReceived;
	}

	public ConnectionState2 GetReplicationState()
	{
		return ConnectionStateConverter.ToConnectionState(GetRawState());
	}

	/// <summary>
	/// Closes the native stream. DisposeManaged calls this to release it.
	/// </summary>
	public void ResumeReplication()
	{
		_stream.Close();
	}

	/// <summary>
	/// LifeNum and each table's revision must be set on the table set before Open, so the native
	/// stream starts every table at that table's GetNextRevision value.
	/// </summary>
	public void Open()
	{
		_stream.TableSet.LifeNum = _plazaStream.GetRevision();

		foreach (var plazaTable in _tables)
			_stream.TableSet.set_rev(plazaTable.Name, plazaTable.GetNextRevision());

		_stream.Open((CP2Connection)_connection);
	}

	public PlazaStreamReplicationTypes GetReplicationType()
	{
		return (PlazaStreamReplicationTypes)_stream.type;
	}

	public void SetReplicationType(PlazaStreamReplicationTypes value)
	{
		_stream.type = (TRequestType)value;
	}

	/// <summary>
	/// Converts the native State value to ReplicationState with the Ecng To extension.
	/// </summary>
	public ReplicationState GetRawState()
	{
		return _stream.State.To<ReplicationState>();
	}

	public void AddOpenedHandler(Action value)
	{
		_dataBegin += value;
	}

	public void RemoveOpenedHandler(Action value)
	{
		_dataBegin -= value;
	}

	public void AddClosedHandler(Action value)
	{
		_dataEnd += value;
	}

	public void RemoveClosedHandler(Action value)
	{
		_dataEnd -= value;
	}

	public void AddTableUpdateHandler(Action<PlazaTable, long> value)
	{
		_clearDeleted += value;
	}

	public void RemoveTableUpdateHandler(Action<PlazaTable, long> value)
	{
		_clearDeleted -= value;
	}

	public void AddStateChangedHandler(Action<ConnectionState2> value)
	{
		_stateChanged += value;
	}

	public void RemoveStateChangedHandler(Action<ConnectionState2> value)
	{
		_stateChanged -= value;
	}

	public void AddTableRecordHandler(Action<PlazaTable, IValueLookup> value)
	{
		_recordRead += value;
	}

	public void RemoveTableRecordHandler(Action<PlazaTable, IValueLookup> value)
	{
		_recordRead -= value;
	}

	/// <summary>
	/// Handlers added here receive the stream's new life number whenever StreamLifeNumChanged
	/// fires.
	/// </summary>
	public void AddErrorCodeHandler(Action<int> value)
	{
		_lifeNumberChanged += value;
	}

	public void RemoveErrorCodeHandler(Action<int> value)
	{
		_lifeNumberChanged -= value;
	}

	public void AddFinishedHandler(Action value)
	{
		_online += value;
	}

	public void RemoveFinishedHandler(Action value)
	{
		_online -= value;
	}

	protected override void DisposeManaged()
	{
		ResumeReplication();
		base.DisposeManaged();
	}

	private void OnOpen(CP2DataStream input)
	{
		_dataBegin();
	}

	private void OnClose(CP2DataStream input)
	{
		_dataEnd();
	}

	/// <summary>
	/// The online state goes only to the handlers added through AddFinishedHandler and is never
	/// converted. Every other state reaches the state-changed handlers as a ConnectionState2.
	/// </summary>
	private void OnStateChanged(CP2DataStream input, TDataStreamState state)
	{
		if (state == TDataStreamState.DS_STATE_ONLINE)
			_online();
		else
			_stateChanged(ConnectionStateConverter.ToConnectionState(state));
	}

	private void OnLifeNumChanged(CP2DataStream input, int value)
	{
		_lifeNumberChanged(value);
	}

	private sealed class TableEventRelay
	{
		public PlazaStreamAdapter owner;
		public PlazaStream stream;

		/// <summary>
		/// A replID of long.MaxValue is passed on as 0, and any other value is decremented, so
		/// replID 100 reaches the handlers as 99.
		/// </summary>
		public void OnTableUpdated(CP2DataStream input, string tableName, long replID)
		{
			owner._clearDeleted(stream.Tables[tableName], replID == long.MaxValue ? 0 : replID - 1);
		}

		/// <summary>
		/// Each inserted record is wrapped in a new PlazaRecordAdapter before it is handed to the
		/// record handlers.
		/// </summary>
		public void OnRecordReceived(CP2DataStream input, string tableName, CP2Record rec)
		{
			owner._recordRead(stream.Tables[tableName], new PlazaRecordAdapter(rec));
		}
	}
}
