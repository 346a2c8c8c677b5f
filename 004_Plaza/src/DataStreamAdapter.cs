/*
 * Wraps a 32-bit gateway CP2DataStream as an IPlazaStream. Properties forward to the native
 * stream, while settings are kept locally and their table set is copied onto it. Subscribers
 * register through paired add/remove methods on private events. The private On methods take native
 * stream arguments, wrap records in RecordWrapper, cast native states to the library enumerations
 * and raise those events. Attach accepts only a ConnectionMta32, because it opens the stream on
 * that wrapper's native connection.
 */
using System;

using P2ClientGateMTA32;

using StockSharp.Plaza;

sealed class DataStreamAdapter : IPlazaStream
{
	private readonly CP2DataStream _stream;
	/// <summary>
	/// Holds the value last given to SetSettings; GetSettings returns it without consulting the
	/// native stream.
	/// </summary>
	private ISessionSettings _settings;

	/// <summary>
	/// Private field-like events, so only this class raises them. The language's default accessors
	/// update them atomically when the public add/remove methods use += and -=.
	/// </summary>
	private event Action<IPlazaStream> _loaded;
	private event Action<IPlazaStream> _ready;
	private event Action<IPlazaStream, string, long> _record;
	private event Action<IPlazaStream, string, long, IMessageReader> _row;
	private event Action<IPlazaStream, StreamState> _stateChanged;
	private event Action<IPlazaStream, string, IMessageReader> _message;
	private event Action<IPlazaStream, string, long, IMessageReader> _update;
	private event Action<IPlazaStream, int> _error;

	public void Open2()
	{
		_stream.Close();
	}

	public void Attach(IGatewayConnection connection)
	{
		// The cast throws InvalidCastException if the connection is any other implementation, for
		// example a ConnectionMta64.
		_stream.Open((CP2Connection)((ConnectionMta32)connection).Connection);
	}

	public string GetStreamKey()
	{
		return _stream.DBConnString;
	}

	public void SetStreamKey(string value)
	{
		_stream.DBConnString = value;
	}

	public PlazaStreamReplicationTypes GetReplicationTypes()
	{
		// Numeric cast in both directions, so TRequestType and PlazaStreamReplicationTypes must
		// keep the same values.
		return (PlazaStreamReplicationTypes)_stream.type;
	}

	public void SetReplicationTypes(PlazaStreamReplicationTypes value)
	{
		_stream.type = (TRequestType)value;
	}

	public string StreamName
	{
		get { return _stream.StreamName; }
		set { _stream.StreamName = value; }
	}

	public StreamState GetStreamState()
	{
		return (StreamState)_stream.State;
	}

	public ISessionSettings GetSettings()
	{
		return _settings;
	}

	public void SetSettings(ISessionSettings value)
	{
		// Assigned before the cast, so _settings keeps the new value even if the cast throws for a
		// type other than TableSettings.
		_settings = value;
		// A null value passes the cast, then throws NullReferenceException when TableSet is read.
		_stream.TableSet = ((TableSettings)value).TableSet;
	}

	public void AddLoadedHandler(Action<IPlazaStream> handler)
	{
		_loaded += handler;
	}

	public void RemoveLoadedHandler(Action<IPlazaStream> handler)
	{
		_loaded -= handler;
	}

	public void AddReadyHandler(Action<IPlazaStream> handler)
	{
		_ready += handler;
	}

	public void RemoveReadyHandler(Action<IPlazaStream> handler)
	{
		_ready -= handler;
	}

	public void AddRecordHandler(Action<IPlazaStream, string, long> handler)
	{
		_record += handler;
	}

	public void RemoveRecordHandler(Action<IPlazaStream, string, long> handler)
	{
		_record -= handler;
	}

	public void AddRowHandler(Action<IPlazaStream, string, long, IMessageReader> handler)
	{
		_row += handler;
	}

	public void RemoveRowHandler(Action<IPlazaStream, string, long, IMessageReader> handler)
	{
		_row -= handler;
	}

	public void AddStateChangedHandler(Action<IPlazaStream, StreamState> handler)
	{
		_stateChanged += handler;
	}

	public void RemoveStateChangedHandler(Action<IPlazaStream, StreamState> handler)
	{
		_stateChanged -= handler;
	}

	public void AddMessageHandler(Action<IPlazaStream, string, IMessageReader> handler)
	{
		_message += handler;
	}

	public void RemoveMessageHandler(Action<IPlazaStream, string, IMessageReader> handler)
	{
		_message -= handler;
	}

	public void AddUpdateHandler(Action<IPlazaStream, string, long, IMessageReader> handler)
	{
		_update += handler;
	}

	public void RemoveUpdateHandler(Action<IPlazaStream, string, long, IMessageReader> handler)
	{
		_update -= handler;
	}

	public void AddErrorHandler(Action<IPlazaStream, int> handler)
	{
		_error += handler;
	}

	public void RemoveErrorHandler(Action<IPlazaStream, int> handler)
	{
		_error -= handler;
	}

	private void OnLoaded(CP2DataStream dataStream)
	{
		// The event field is invoked directly, so a native callback that arrives with no handler
		// subscribed throws NullReferenceException. The same holds for each raiser below.
		_loaded(this);
	}

	private void OnReady(CP2DataStream dataStream)
	{
		_ready(this);
	}

	private void OnRecord(CP2DataStream dataStream, string table, long rev)
	{
		_record(this, table, rev);
	}

	private void OnRow(CP2DataStream dataStream, string table, long rev, CP2Record rec)
	{
		// A new RecordWrapper is created per callback, so handlers read the row through
		// IMessageReader rather than the native CP2Record.
		_row(this, table, rev, new RecordWrapper(rec));
	}

	private void OnStateChanged(CP2DataStream dataStream, TDataStreamState state)
	{
		// Numeric cast, so TDataStreamState and StreamState must share values.
		_stateChanged(this, (StreamState)state);
	}

	private void OnMessage(CP2DataStream dataStream, string table, CP2Record rec)
	{
		_message(this, table, new RecordWrapper(rec));
	}

	private void OnUpdate(CP2DataStream dataStream, string table, long rev, CP2Record rec)
	{
		_update(this, table, rev, new RecordWrapper(rec));
	}

	private void OnError(CP2DataStream dataStream, int date)
	{
		_error(this, date);
	}
}
