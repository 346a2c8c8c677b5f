/*
 * Wraps one replication connection. SetConnection attaches an IPlazaTableStream and subscribes
 * this object's private handlers to its events. Those handlers update the stream's own state,
 * which is the online flag and the revision, and then pass each event on to the delegates
 * registered through the Add/Remove pairs. Table events also go on to the affected PlazaTable.
 * ConfigFileName must be set before any SetConnection call, and GetConnection throws until a
 * connection is attached.
 */
namespace StockSharp.Plaza
{
	using System;
	using System.Collections.Generic;

	using Ecng.Collections;
	using Ecng.Common;

	using StockSharp.Localization;
	using StockSharp.Plaza.Metadata;

	/// <summary>
	/// Replication stream.
	/// </summary>
	public class PlazaStream
	{
		/// <summary>
		/// Null until SetConnection attaches a connection; SetConnection(null) disposes it and sets
		/// it back to null.
		/// </summary>
		private IPlazaTableStream _replStream;

		private Action _connected;
		private Action _disconnected;
		private Action _resumed;
		private Action<PlazaTable, long> _tableRow;
		private Action<PlazaTable, IValueLookup> _tableMessage;
		private Action<PlazaStream, string> _log;
		private readonly PlazaStreamRegistry _registry;
		private string _name;
		private string _statusText;
		/// <summary>
		/// Holds the last life number reported through the error-code event; OnLifeNumChanged
		/// writes it.
		/// </summary>
		private int _revision;
		private IDictionary<string, PlazaTable> _tables;
		private PlazaStreamReplicationTypes _replicationType;
		private string _configFileName;
		private bool _isOnline;

		/// <summary>
		/// A null registry or an empty name throws. New streams start with CombinedDynamic
		/// replication and an empty synchronized table map.
		/// </summary>
		internal PlazaStream(PlazaStreamRegistry registry, string name)
		{
			if (registry == null)
				throw new ArgumentNullException(StringDecoder.DecodeString(-1919216025));

			if (name.IsEmpty())
				throw new ArgumentNullException(StringDecoder.DecodeString(-1919217252));

			_registry = registry;
			Name = name;
			SetStatusText(StringDecoder.DecodeString(-1919217271));
			ReplicationType = PlazaStreamReplicationTypes.CombinedDynamic;
			Tables = new SynchronizedDictionary<string, PlazaTable>();
		}

		internal PlazaStreamRegistry GetRegistry()
		{
			return _registry;
		}

		/// <summary>
		/// Stream name.
		/// </summary>
		public string Name
		{
			get { return _name; }

			internal set
			{
				_name = value;
			}
		}

		internal string GetStatusText()
		{
			return _statusText;
		}

		private void SetStatusText(string statusText)
		{
			_statusText = statusText;
		}

		internal int GetRevision()
		{
			return _revision;
		}

		internal void SetRevision(int revision)
		{
			_revision = revision;
		}

		/// <summary>
		/// Tables.
		/// </summary>
		public IDictionary<string, PlazaTable> Tables
		{
			get { return _tables; }
			private set
			{
				_tables = value;
			}
		}

		/// <summary>
		/// Replication Type.
		/// </summary>
		public PlazaStreamReplicationTypes ReplicationType
		{
			get { return _replicationType; }
			set
			{
				_replicationType = value;
			}
		}

		/// <summary>
		/// Configuration file name.
		/// </summary>
		public string ConfigFileName
		{
			get { return _configFileName; }
			set { _configFileName = value; }
		}

		/// <summary>
		/// Throws with the stream name in the message when no connection is attached, so callers
		/// never receive null.
		/// </summary>
		internal IPlazaTableStream GetConnection()
		{
			if (_replStream == null)
				throw new InvalidOperationException(LocalizedStrings.Str2749Params.Put(Name));

			return _replStream;
		}

		/// <summary>
		/// A non-null argument attaches a connection and a null argument detaches it. Passing null
		/// when nothing is attached changes nothing, but it still passes the ConfigFileName check.
		/// </summary>
		internal void SetConnection(IPlazaTableStream replStream)
		{
			// Only attaching over a live connection is rejected; a detach always passes this
			// check.
			if (_replStream != null && replStream != null)
				throw new InvalidOperationException(LocalizedStrings.Str2750);

			// Runs for detach as well as attach, so clearing ConfigFileName while connected makes
			// a later detach throw.
			if (ConfigFileName.IsEmpty())
				throw new InvalidOperationException(LocalizedStrings.Str2751);

			if (replStream == null)
			{
				if (_replStream != null)
				{
					// Disposes the connection, unsubscribes the handlers added in the attach
					// branch, then clears the field so GetConnection throws again.
					_replStream.Dispose();
					_replStream.RemoveOpenedHandler(OnConnected);
					_replStream.RemoveClosedHandler(OnDisconnected);
					_replStream.RemoveTableUpdateHandler(OnClearDeleted);
					_replStream.RemoveStateChangedHandler(OnStateChanged);
					_replStream.RemoveTableRecordHandler(OnRecExec);
					_replStream.RemoveErrorCodeHandler(OnLifeNumChanged);
					_replStream.RemoveFinishedHandler(OnOnline);
					_replStream = null;
				} 
			}
			else
			{
				// Registers seven handlers; this list has to match the removal list above, or a
				// detached connection keeps calling into this stream.
				_replStream = replStream;
				_replStream.AddOpenedHandler(OnConnected);
				_replStream.AddClosedHandler(OnDisconnected);
				_replStream.AddTableUpdateHandler(OnClearDeleted);
				_replStream.AddStateChangedHandler(OnStateChanged);
				_replStream.AddTableRecordHandler(OnRecExec);
				_replStream.AddErrorCodeHandler(OnLifeNumChanged);
				_replStream.AddFinishedHandler(OnOnline);
			}
		}

		/// <summary>
		/// Online flag.
		/// </summary>
		public bool IsOnline
		{
			get { return _isOnline; }
		}

		private void SetIsOnline(bool value)
		{
			_isOnline = value;
		}

		/// <summary>
		/// Each Add/Remove pair combines delegates into a multicast list. Removing a handler that
		/// was never added leaves the list unchanged, and removing the last one sets the field to
		/// null.
		/// </summary>
		internal void AddResumed(Action action)
		{
			_resumed = (Action)Delegate.Combine(_resumed, action);
		}

		internal void RemoveResumed(Action action)
		{
			_resumed = (Action)Delegate.Remove(_resumed, action);
		}

		internal void AddConnected(Action action)
		{
			_connected = (Action)Delegate.Combine(_connected, action);
		}

		internal void RemoveConnected(Action action)
		{
			_connected = (Action)Delegate.Remove(_connected, action);
		}

		internal void AddDisconnected(Action action)
		{
			_disconnected = (Action)Delegate.Combine(_disconnected, action);
		}

		internal void RemoveDisconnected(Action action)
		{
			_disconnected = (Action)Delegate.Remove(_disconnected, action);
		}

		internal void AddTableRow(Action<PlazaTable, long> action)
		{
			_tableRow = (Action<PlazaTable, long>)Delegate.Combine(_tableRow, action);
		}

		internal void RemoveTableRow(Action<PlazaTable, long> action)
		{
			_tableRow = (Action<PlazaTable, long>)Delegate.Remove(_tableRow, action);
		}

		internal void AddTableMessage(Action<PlazaTable, IValueLookup> action)
		{
			_tableMessage = (Action<PlazaTable, IValueLookup>)Delegate.Combine(_tableMessage, action);
		}

		internal void RemoveTableMessage(Action<PlazaTable, IValueLookup> action)
		{
			_tableMessage = (Action<PlazaTable, IValueLookup>)Delegate.Remove(_tableMessage, action);
		}

		/// <summary>
		/// Fires on the connection's table-update event.
		/// </summary>
		private void OnClearDeleted(PlazaTable table, long revision)
		{
			RaiseLog(StringDecoder.DecodeString(-1919217220).Put(table, revision));

			// Row subscribers run before the table's own OnCleared call with the same revision.
			_tableRow.SafeInvoke(table, revision);

			table.OnCleared(revision);
		}

		private void OnConnected()
		{
			_connected.SafeInvoke();
		}

		private void OnDisconnected()
		{
			_disconnected.SafeInvoke();
		}

		/// <summary>
		/// Any state change clears IsOnline. Only OnOnline sets it again, so IsOnline is true only
		/// after a finished event that follows the latest state change.
		/// </summary>
		private void OnStateChanged(ConnectionState2 state)
		{
			RaiseLog(StringDecoder.DecodeString(-1919217195).Put(state));
			SetIsOnline(false);
		}

		/// <summary>
		/// The revision is stored before the resumed subscribers run, so GetRevision already
		/// returns the new life number inside their callbacks.
		/// </summary>
		private void OnLifeNumChanged(int lifeNum)
		{
			RaiseLog(StringDecoder.DecodeString(-1919217175).Put(lifeNum));

			SetRevision(lifeNum);
			_resumed.SafeInvoke();
		}

		private void OnOnline()
		{
			SetIsOnline(true);
		}

		/// <summary>
		/// Message subscribers see each record before the table applies it, so they observe the
		/// table's state from before the change.
		/// </summary>
		private void OnRecExec(PlazaTable table, IValueLookup data)
		{
			_tableMessage.SafeInvoke(table, data);
			table.ApplyRecord(data);
		}

		internal void AddLog(Action<PlazaStream, string> action)
		{
			_log = (Action<PlazaStream, string>)Delegate.Combine(_log, action);
		}

		internal void RemoveLog(Action<PlazaStream, string> action)
		{
			_log = (Action<PlazaStream, string>)Delegate.Remove(_log, action);
		}

		/// <summary>
		/// Passes this stream as the sender, so a subscriber shared by several streams can tell
		/// which one logged.
		/// </summary>
		internal void RaiseLog(string error)
		{
			_log.SafeInvoke(this, error);
		}

		/// <summary>
		/// Convert to string.
		/// </summary>
		/// <returns>String.</returns>
		public override string ToString()
		{
			return Name;
		}
	}
}
