/*
 * Owns the replication streams of one session and the workers that run them. Activate writes an
 * ini config file for each stream, registers the streams with the revision manager when it has
 * tables, groups streams by ConnectionGroupping and starts one worker per group through
 * PlazaSession.StartWorker. Each worker gets three delegates: one opens the group's streams, one
 * reconnects or closes them depending on session and stream state, and one detaches them. Stop
 * asks every worker to stop, with each one removing itself from the list, and then calls Revise;
 * disposal runs Stop and disposes the revision manager.
 */
namespace StockSharp.Plaza
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;

	using Ecng.Collections;
	using Ecng.Common;

	using StockSharp.Plaza.Metadata;

	/// <summary>
	/// The class defines a container of communication flows for every instance of <see cref="PlazaTerminal"/>.
	/// </summary>
	public class PlazaStreamManager : Disposable
	{
		private readonly PlazaSession _connectionManager;
		private string _configPath;
		private IEnumerable<PlazaStream> _streams;
		private PlazaRevisionManager _revisionManager;
		private string _connectionString;
		/// <summary>
		/// Maps a stream to a group number; Activate puts all streams with the same number on one
		/// worker, and unlisted streams on a shared one.
		/// </summary>
		private IDictionary<PlazaStream, int> _connectionGroupping;
		private readonly StreamConfigWriter _configWriter = new StreamConfigWriter();
		/// <summary>
		/// Workers started by Activate; Activate, Stop and HasConnectors lock the list through
		/// SyncRoot.
		/// </summary>
		private readonly SynchronizedList<ConnectionWorker> _connections = new SynchronizedList<ConnectionWorker>();

		internal PlazaStreamManager(PlazaSession connectionManager, Action<Exception> realRevisionChanged)
		{
			if (connectionManager == null)
				throw new ArgumentNullException("connectionManager");

			_connectionManager = connectionManager;
			SetConnectionGroupping(new Dictionary<PlazaStream, int>());
			SetRevisionManager(new PlazaRevisionManager(realRevisionChanged));
			SetStreams(Enumerable.Empty<PlazaStream>());
			// Goes through the setter, so the default directory is created at construction.
			ConfigPath = Paths.StreamConfigDir;
		}

		/// <summary>
		/// The directory name for the data flow settings file.
		/// </summary>
		public string ConfigPath
		{
			get { return _configPath; }
			set
			{
				// An unchanged value skips directory creation; an empty value is stored as is, and
				// Activate then uses temp file names.
				if (ConfigPath == value)
					return;

				_configPath = value;
				if (!value.IsEmpty())
					Directory.CreateDirectory(value);
			}
		}

		/// <summary>
		/// Set of the data flows.
		/// </summary>
		public IEnumerable<PlazaStream> Streams
		{
			get { return _streams; }
		}

		private void SetStreams(IEnumerable<PlazaStream> streams)
		{
			_streams = streams;
		}

		/// <summary>
		/// Manager for working with replay id.
		/// </summary>
		public PlazaRevisionManager RevisionManager
		{
			get { return _revisionManager; }
		}

		private void SetRevisionManager(PlazaRevisionManager revisionManager)
		{
			_revisionManager = revisionManager;
		}

		/// <summary>
		/// Network connection parameters.
		/// </summary>
		public string ConnectionString
		{
			get { return _connectionString; }
			set { _connectionString = value; }
		}

		/// <summary>
		/// Information about grouping the same connections for more efficient error handling. Streams that are not listed share one common group.
		/// </summary>
		public IDictionary<PlazaStream, int> ConnectionGroupping
		{
			get { return _connectionGroupping; }
		}

		private void SetConnectionGroupping(IDictionary<PlazaStream, int> connectionGroupping)
		{
			_connectionGroupping = connectionGroupping;
		}

		/// <summary>
		/// Is the connections established.
		/// </summary>
		/// <returns><see langword="true"/> if all connections were etablished, otherwise, <see langword="false"/>.</returns>
		public bool IsOnline()
		{
			// Before Activate there are no streams, and All over an empty set returns true.
			return Streams.All(stream => stream.IsOnline());
		}

		internal bool HasConnectors()
		{
			bool retVal;

			// The lock is reentrant, so Activate can call this while already holding it.
			lock (_connections.SyncRoot)
				retVal = !_connections.IsEmpty();

			return retVal;
		}

		internal void Activate(IDictionary<PlazaStream, PlazaTable[]> streams)
		{
			lock (_connections.SyncRoot)
			{
				if (HasConnectors())
				{
					// Re-activation is allowed only when every earlier worker's session is
					// disconnected; those workers are then dropped.
					if (_connections.Any(con => con.Session().GetState() != ConnectionStates.Disconnected))
						throw new InvalidOperationException(Resources.StreamHasConnectedConnectionAlready);
					else
						_connections.Clear();
				}

				// The keys are copied to an array, so Streams no longer depends on the caller's
				// dictionary.
				SetStreams(streams.Keys.ToArray());

				foreach (var pair in streams)
				{
					var stream = pair.Key;
					var tables = pair.Value;

					string configPath;

					if (ConfigPath.IsEmpty())
					{
						// Example: a temp name ending in tmp1A2B.tmp gives a config name ending in
						// tmp1A2B.ini; the .tmp file created by GetTempFileName is deleted and
						// only the .ini name is kept.
						configPath = Path.GetTempFileName();
						stream.ConfigFileName = configPath.Replace(".tmp", ".ini");
						File.Delete(configPath);
					}
					else
						stream.ConfigFileName = Path.Combine(ConfigPath, Resources.ConfigFileNameMask.Put(stream.Name));

					// Config files are written before any worker starts, because Open requires
					// ConfigFileName and points the session at that file.
					_configWriter.WriteConfigFile(stream, tables);
				}

				if (!RevisionManager.Tables.IsEmpty())
				{
					// Table revision mode cannot be combined with a connection string.
					if (!ConnectionString.IsEmpty())
						throw new InvalidOperationException(Resources.TableRevisionModeError);

					RevisionManager.CreateStreams(streams);
				}

				// поток на соединение
				var conns = new List<ConnectionWorker>();

				// Streams with no group entry get key -1, so they share a worker with any stream
				// mapped to -1. Example: A→1, B→1 and C unlisted give two workers, {A, B} and {C}.
				foreach (var grouping in Streams.GroupBy(stream => ConnectionGroupping.TryGetValue2(stream) ?? -1).ToArray())
				{
					// Third is a per-stream skip counter that starts at 0 and is set after errors.
					var connStreams = grouping.Select(stream => new RefTriple<PlazaStream, PlazaTable[], int>(stream, streams[stream], 0)).ToArray();

					// The first delegate opens each stream of the group, sets the connection
					// string as stream key when one is given, and attaches the stream's tables.
					conns.Add(_connectionManager.StartWorker(Resources.ConnectionName, con =>
					{
						foreach (var pair in connStreams)
						{
							var stream = pair.First;

							stream.LogMessage(Resources.StreamStart.Put(stream));
							stream.Open();

							if (!ConnectionString.IsEmpty())
								stream.GetConnection().SetStreamKey(ConnectionString);

							pair.Second.ForEach(table => table.AttachToStream(stream));
						}
					}, (con, processErrorHandler) =>
					{
						// This compares against the exact combined flags, so a session that is
						// only Connected is treated as not connected here.
						if (con.Session().GetState() != (ConnectionStates.Connected | ConnectionStates.RouterConnected))
						{
							foreach (var pair in connStreams)
							{
								var stream = pair.First;

								try
								{
									stream.LogMessage(Resources.StreamDisconnecting.Put(stream));
									// Failures are wrapped and passed to processErrorHandler, so
									// the remaining streams of the group are still handled.
									stream.ProcessMessages();
								}
								catch (Exception ex)
								{
									processErrorHandler(CreateException(stream, ex));
								}
							}
						}
						else
						{
							foreach (var pair in connStreams)
							{
								var stream = pair.First;

								try
								{
									// Example: after an error Third is 1000; the next 1000 runs
									// decrement it to 0 and skip the stream, and the 1001st run
									// handles it again.
									if (pair.Third > 0)
									{
										pair.Third--;
										continue;
									}

									var tables = pair.Second;
									var connection = stream.GetConnection();

									if (connection.GetStreamState() == StreamState.Error || connection.GetStreamState() == StreamState.Disconnected)
									{
										stream.LogMessage(Resources.StreamReconnecting.Put(connection.GetStreamState()));

										// A stream in Error is closed first; a Disconnected one is
										// reattached as it is.
										if (connection.GetStreamState() == StreamState.Error)
											connection.Open2();

										RevisionManager.ClearStream(stream);

										foreach (var table in tables)
										{
											// Table revisions are written into the settings before
											// Attach, so the reattached stream starts from the
											// revisions its tables hold.
											connection.GetSettings().TableSetRevision(table.Name, table.Revision);
										}

										connection.Attach(con.Session());
										stream.LogMessage(Resources.StreamReconnected.Put(stream));
									}
									else
										RevisionManager.StartStream(stream);
								}
								catch (Exception ex)
								{
									processErrorHandler(CreateException(stream, ex));

									pair.Third = 1000;
								}
							}
						}
					}, con =>
					{
						// The third delegate shuts each stream down: tables attach through
						// AttachToStreamAlt, ProcessMessages runs, then Detach, which needs the
						// stream to be open.
						foreach (var pair in connStreams)
						{
							var stream = pair.First;
							var tables = pair.Second;

							stream.LogMessage(ResourceStrings.DecodeString(1600593552).Put(stream));
							tables.ForEach(table => table.AttachToStreamAlt(stream));
							stream.ProcessMessages();
							stream.Detach();
							stream.LogMessage(ResourceStrings.DecodeString(1600593633).Put(stream));
						}
					}));
				}

				// добавляем соединения
				foreach (var connection in conns)
				{
					// Workers are started and recorded only after every group has been built.
					connection.Start();
					_connections.Add(connection);
				}
			}
		}

		internal void Stop()
		{
			lock (_connections.SyncRoot)
				_connections.ForEach(conn => conn.RequestStop(() => _connections.Remove(conn)));

			RevisionManager.Revise();
		}

		private static Exception CreateException(PlazaStream stream, Exception ex)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

			if (ex == null)
				throw new ArgumentNullException("ex");

            // The message is formatted with the stream, whose ToString gives its Name, and the
            // original exception is kept as the inner exception.
            const string message = "Ошибка при работе потока '{0}'.";

			return new InvalidOperationException(message.Put(stream), ex);
		}

		protected override void DisposeManaged()
		{
			// Stop runs before the revision manager is disposed, because Stop calls Revise on it.
			Stop();
			RevisionManager.Dispose();
			base.DisposeManaged();
		}
	}
}
