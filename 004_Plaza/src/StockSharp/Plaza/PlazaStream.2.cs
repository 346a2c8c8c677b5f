/*
 * Wraps one replication stream session. Open creates the session from ImplementationFactory,
 * applies the stream name, replication types and ini file path, and registers callbacks on it;
 * Detach removes those callbacks, closes a session that is not disconnected and drops it. Session
 * callbacks are forwarded to private delegates, which internal Add/Remove methods let other Plaza
 * classes subscribe to, and to the public Log event. The session reference is the shared state:
 * GetConnection throws before Open and after Detach, so every member that reaches through it needs
 * an open stream, while IsOnline and DisposeManaged check for null instead.
 */
namespace StockSharp.Plaza
{
	using System;
	using System.Collections.Generic;

	using Ecng.Collections;
	using Ecng.Common;

	using Wintellect.PowerCollections;

	using StockSharp.Plaza.Metadata;

	/// <summary>
	/// Stream based on replication.
	/// </summary>
	public class PlazaStream : Disposable
	{
		/// <summary>
		/// Session created by Open and cleared by Detach; null means the stream is not open, and
		/// reads through GetConnection then throw.
		/// </summary>
		private IPlazaStream _connection;
		private Action _opened;
		private Action _closed;
		private Action _revisionChanged;
		private Action<string, long> _revisionNotFound;
		private Action<string, IMessageReader> _newMessage;
        private Action<string, IMessageReader> _newRepliesMessage;
		private Action<PlazaStream, string> _log;
		/// <summary>
		/// Schema name passed with the config path to the settings object in Open; set to "p2repl"
		/// in the constructor and not changed in this class.
		/// </summary>
		private string _schemeName;

		/// <summary>
		/// Guards changes to _connection in Open and Detach, and the push of ReplicationType to a
		/// live session.
		/// </summary>
		private readonly object _sync = new object();
		internal readonly SynchronizedSet<PlazaTable> tables = new SynchronizedSet<PlazaTable>();
		private PlazaStreamReplicationTypes _replicationType = PlazaStreamReplicationTypes.CombinedDynamic;

		internal PlazaStream(string name)
		{
			// An empty name is rejected because it becomes the session's StreamName and appears in
			// log messages.
			if (name.IsEmpty())
				throw new ArgumentNullException("name");

			Name = name;
			_schemeName = "p2repl";
		}

		/// <summary>
		/// Name.
		/// </summary>
		public string Name { get; private set; }

		internal string GetSchemaName()
		{
			return _schemeName;
		}

		internal int GetRevisionLevel()
		{
			// The revision level lives in the session's settings object, so this and
			// SetRevisionLevel need Open to have run; before that GetConnection throws.
			return GetConnection().GetSettings().StreamGetRevision();
		}

		internal void SetRevisionLevel(int revision)
		{
			GetConnection().GetSettings().StreamSetRevision(revision);
		}

		/// <summary>
		/// Tables.
		/// </summary>
		public IEnumerable<PlazaTable> Tables
		{
			// Returns an array copy, so callers can enumerate it while tables are added or removed
			// elsewhere.
			get { return tables.ToArray(); }
		}

		/// <summary>
		/// Data flow filter mode.
		/// </summary>
		public PlazaStreamReplicationTypes ReplicationType
		{
			get { return _replicationType; }
			set
			{
				// The field is assigned outside the lock and pushed to the session only if one
				// exists; otherwise Open applies the stored value later.
				if (_replicationType == value)
					return;

				_replicationType = value;

				lock (_sync)
				{
					if (_connection != null)
						_connection.SetReplicationTypes(value);
				}
			}
		}

		/// <summary>
		/// Settings file name.
		/// </summary>
		public string ConfigFileName { get; set; }

		internal IPlazaStream GetConnection()
		{
			if (_connection == null)
				throw new InvalidOperationException(StringHelper.Put(Resources.StreamNotStarted, Name));

			return _connection;
		}

		private void SetConnection(IPlazaStream connection)
		{
			_connection = connection;
		}

		/// <summary>
		/// Is stream began online data processing.
		/// </summary>
		/// <returns><see langword="true"/> if stream is online processing, otherwise, <see langword="false"/>.</returns>
		public bool IsOnline()
		{
			// Unlike GetConnection this does not throw: a stream that is not open reports false.
			return _connection != null && _connection.GetStreamState() == StreamState.Online;
		}

		internal void Open()
		{
			lock (_sync)
			{
				// Open works once per session; a second call before Detach throws.
				if (_connection != null)
					throw new InvalidOperationException(Resources.StreamWasStarted);

				if (ConfigFileName.IsEmpty())
					throw new InvalidOperationException(Resources.StreamConfigNotFound);

				// Order matters: the session is created and configured first, then handlers are
				// registered, then the settings object is created, and only then can the ini path
				// be set on it.
				SetConnection(ImplementationFactory.CreateSession());

				// The stream key starts empty; the manager sets its connection string as the key
				// after Open when one is given.
				GetConnection().SetStreamKey(string.Empty);
				GetConnection().SetReplicationTypes(ReplicationType);
				GetConnection().StreamName = Name;
				GetConnection().AddLoadedHandler(OnOpenStream);
				GetConnection().AddReadyHandler(OnCloseStream);
                // The record handler feeds revision-not-found, the row handler feeds the replies
                // delegate, and the error handler feeds the life-number change that stores a new
                // revision.
                GetConnection().AddRecordHandler(OnRevisionNotFound);
				GetConnection().AddStateChangedHandler(OnStateChange);
				GetConnection().AddMessageHandler(OnNewMessage);
				GetConnection().AddUpdateHandler(OnUpdate);
				GetConnection().AddRowHandler(OnSysEvent);
				GetConnection().AddErrorHandler(OnLifeNumChanged);

				GetConnection().SetSettings(ImplementationFactory.CreateTransport());

				GetConnection().GetSettings().IniFileSetCustomPath(ConfigFileName, GetSchemaName());
			}
		}

		internal void Detach()
		{
			lock (_sync)
            {
                // Handlers are removed before the session is closed, so callbacks raised by the
                // close are not forwarded to this stream's subscribers.
                GetConnection().RemoveLoadedHandler(OnOpenStream);
                GetConnection().RemoveReadyHandler(OnCloseStream);
                GetConnection().RemoveRecordHandler(OnRevisionNotFound);
                GetConnection().RemoveStateChangedHandler(OnStateChange);
                GetConnection().RemoveMessageHandler(OnNewMessage);
                GetConnection().RemoveUpdateHandler(OnUpdate);
                GetConnection().RemoveRowHandler(OnSysEvent);
                GetConnection().RemoveErrorHandler(OnLifeNumChanged);

                // A session that is not yet disconnected is closed (Open2 closes the stream) before
                // it is released.
                if (GetConnection().GetStreamState() != StreamState.Disconnected)
                    GetConnection().Open2();

                // From here GetConnection throws again and Open may be called anew.
                SetConnection(null);
			}
		}

		internal void AddReplicationHandler(Action handler)
		{
			// Subscribers here are notified by OnLifeNumChanged after the new revision level has
			// been stored.
			_revisionChanged += handler;
		}

		internal void RemoveReplicationHandler(Action handler)
		{
			_revisionChanged -= handler;
		}

		internal void AddOpenedHandler(Action handler)
		{
			_opened += handler;
		}

		internal void RemoveOpenedHandler(Action handler)
		{
			_opened -= handler;
		}

		internal void AddClosedHandler(Action handler)
		{
			_closed += handler;
		}

		internal void RemoveClosedHandler(Action handler)
		{
			_closed -= handler;
		}

		internal void AddRevisionHandler(Action<string, long> handler)
		{
			_revisionNotFound += handler;
		}

		internal void RemoveRevisionHandler(Action<string, long> handler)
		{
			_revisionNotFound -= handler;
		}

		internal void AddRowInsertedHandler(Action<string, IMessageReader> handler)
		{
			// The subscription goes to _newMessage, which is fed by the session's message handler.
			_newMessage += handler;
		}

		internal void RemoveRowInsertedHandler(Action<string, IMessageReader> handler)
		{
			_newMessage -= handler;
		}

		internal void AddRowDeletedHandler(Action<string, IMessageReader> handler)
		{
			// The subscription goes to _newRepliesMessage, which is fed by the session's row
			// handler through OnSysEvent.
			_newRepliesMessage += handler;
		}

		internal void RemoveRowDeletedHandler(Action<string, IMessageReader> handler)
		{
			_newRepliesMessage -= handler;
		}

		/// <summary>
		/// Log handler.
		/// </summary>
		public event Action<PlazaStream, string> Log
		{
			add { _log += value; }
			remove { _log -= value; }
		}

		private void OnRevisionNotFound(IPlazaStream sender, string fastTmpFile, long revision)
		{
			RaiseRevisionNotFound(fastTmpFile, revision);
		}

		private void OnOpenStream(IPlazaStream sender)
		{
			RaiseOpened();
		}

		private void OnCloseStream(IPlazaStream sender)
		{
			RaiseClosed();
		}

		private void OnStateChange(IPlazaStream sender, StreamState state)
		{
			_log.SafeInvoke(this, Resources.StreamStatusChanged.Put(state));
		}

		private void OnLifeNumChanged(IPlazaStream sender, int n)
		{
			// Order: log, store n as the revision level, then notify, so a subscriber calling
			// GetRevisionLevel sees the new value; for n = 5 the level is 5 before handlers run.
			_log.SafeInvoke(this, Resources.NewLifeNum.Put(n));
			SetRevisionLevel(n);

			RaiseRevisionChanged();
		}

		private void OnNewMessage(IPlazaStream sender, string streamData, IMessageReader msg)
		{
			RaiseNewMessage(streamData, msg);
		}

		private void OnUpdate(IPlazaStream sender, string stream, long replID, IMessageReader msg)
		{
		}

        private void OnSysEvent(IPlazaStream sender, string stream, long replID, IMessageReader msg)
		{
			RaiseNewRepliesMessage(stream, msg);
		}

		private void RaiseOpened()
		{
			_opened.SafeInvoke();
		}

		private void RaiseClosed()
		{
			_closed.SafeInvoke();
		}

		private void RaiseRevisionChanged()
		{
			_revisionChanged.SafeInvoke();
		}

		private void RaiseRevisionNotFound(string fastTmpFile, long revision)
		{
			_revisionNotFound.SafeInvoke(fastTmpFile, revision);
		}

		private void RaiseNewMessage(string streamData, IMessageReader msg)
		{
			_newMessage.SafeInvoke(streamData, msg);
		}

        private void RaiseNewRepliesMessage(string stream, IMessageReader msg)
		{
            _newRepliesMessage.SafeInvoke(stream, msg);
		}

		internal void ProcessMessages()
		{
			// Does nothing for a disconnected session; otherwise it calls Open2, the same call
			// Detach uses to close. Throws if the stream is not open.
			if (GetConnection().GetStreamState() == StreamState.Disconnected)
				return;

			GetConnection().Open2();
		}

		internal void LogMessage(string text)
		{
			_log.SafeInvoke(this, text);
		}

		protected override void DisposeManaged()
		{
			// Disposing a stream that was never opened or is already detached does nothing, since
			// Detach would throw through GetConnection.
			if (_connection == null)
				return;

			Detach();
		}

		/// <summary>
		/// Returns the stream name.
		/// </summary>
		public override string ToString()
		{
			return Name;
		}
	}
}
