/*
 * Starts and supervises replication streams, with each group of streams running on its own worker
 * thread. StartStreams writes an ini config for every requested stream and groups the streams by
 * their value in ConnectionGroupping. It then gives each group to CreateThread with open, poll and
 * close callbacks, and all three share that group's entries array. The poll callback reopens or
 * resumes failed streams, using a back-off counter, and reports connected streams to
 * RevisionManager. When the anonymous orders book is requested, the orders log stream is held back
 * and opened only after the orders book stream is online.
 */
namespace StockSharp.Plaza;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Ecng.Common;
using Ecng.Collections;

using StockSharp.Messages;
using StockSharp.Plaza.Metadata;
using StockSharp.Localization;

/// <summary>
/// Stream management of P2MQ router.
/// </summary>
public class PlazaStreamManager : PlazaBaseManager
{
	private readonly TableConfigWriter _configWriter = new TableConfigWriter();

	/// <summary>
	/// Per-thread CPU assignment, indexed by group order; it is requested again only when the
	/// number of groups differs from the cached length.
	/// </summary>
	private int[] _streamCpus;

	/// <summary>
	/// Streams registry.
	/// </summary>
	public IEnumerable<PlazaStream> Streams { get; private set; }

	/// <summary>
	/// Revision manager.
	/// </summary>
	public PlazaRevisionManager RevisionManager { get; private set; }

	/// <summary>
	/// Путь к конфигурационным файлам.
	/// </summary>
	public string ConfigPath { get; set; }

	/// <summary>
	/// Параметры не поддерживающие мультиплексирование.
	/// </summary>
	public SynchronizedDictionary<PlazaStream, int> ConnectionGroupping { get; private set; }

	/// <summary>
	/// Создать <see cref="PlazaStreamManager"/>.
	/// </summary>
	/// <param name="connectionGroupping">Параметры не поддерживающие мультиплексирование.</param>
	/// <param name="connections">Connections.</param>
	/// <param name="newMessage">New message callback.</param>
	internal PlazaStreamManager(SynchronizedDictionary<PlazaStream, int> connectionGroupping, PlazaConnectionContext connections, Action<Message> newMessage)
		: base(connections, newMessage)
	{
		// Errors raised inside the revision manager go to the base OnException.
		RevisionManager = new PlazaRevisionManager(t => OnException(t));
		Streams = Enumerable.Empty<PlazaStream>();
		// This is the default folder; an empty ConfigPath makes StartStreams use temporary file
		// names instead.
		ConfigPath = Path.Combine(Directory.GetCurrentDirectory(), "Temp");
		ConnectionGroupping = connectionGroupping;
	}

	/// <summary>
	/// Are all streams connected.
	/// </summary>
	/// <returns>Check result.</returns>
	public bool IsOnline()
	{
		// Before StartStreams, Streams is empty, so All returns true.
		return Streams.All(s => s.IsOnline);
	}

	internal void StartStreams(IDictionary<PlazaStream, PlazaTable[]> tables)
	{
		CheckNotStarted();

		// An empty dictionary is rejected, so every call creates at least one thread.
		if (tables.Count == 0)
			throw new ArgumentOutOfRangeException("tables");

		var configPath = ConfigPath;

		if (!configPath.IsEmpty())
		{
			// если папка с настройками не существует, то создадим новую папку
			Directory.CreateDirectory(configPath);
		}

		// создать конфигурационные файлы
		foreach (var pair in tables)
		{
			var stream = pair.Key;
			var strmTables = pair.Value;

			if (configPath.IsEmpty())
			{
				// GetTempFileName creates an empty .tmp file; its name becomes the ini name and
				// the placeholder is deleted, leaving only the file the config writer produces.
				var tempFile = Path.GetTempFileName();

				stream.ConfigFileName = tempFile.Replace(".tmp", ".ini");

				File.Delete(tempFile);
			}
			else
				stream.ConfigFileName = Path.Combine(configPath, "{0}.ini".Put(stream.Name));

			// Every requested stream gets a config here, including an orders log stream that may
			// be deferred below.
			_configWriter.WriteConfig(stream, strmTables);
		}

		// With no orders log in the dictionary, FirstOrDefault returns a default pair whose Key is
		// null, which the check below handles.
		var ordersLogPair = tables.FirstOrDefault(p => ReferenceEquals(p.Key, p.Key.GetRegistry().OrdersLog));

		PlazaStream anonymousOrdersBook = null;
		var ordersLogStream = ordersLogPair.Key;
		long? ordersLogRevision = null;

		// Deferral needs the orders book stream to be requested and its tables to include
		// AnonymousOrdersBookInfo.
		if (ordersLogStream != null
			&& tables.ContainsKey(ordersLogStream.GetRegistry().OrdersBook)
			&& tables[ordersLogStream.GetRegistry().OrdersBook].Contains(ordersLogStream.GetRegistry().GetTableRegistry().AnonymousOrdersBookInfo))
		{
			anonymousOrdersBook = ordersLogStream.GetRegistry().OrdersBook;
			// This removes the entry from the caller's dictionary, keeping the orders log out of
			// Streams and out of the revision connect; ordersLogPair still holds its tables for
			// later.
			tables.Remove(ordersLogStream);
		}

		Streams = tables.Keys.ToArray();

		if (!RevisionManager.Tables.IsEmpty())
			RevisionManager.Connect(tables);

		// TryGetValue2 yields null for unlisted streams, so they all share group -1; for example,
		// unlisted A and B plus C mapped to 1 give two threads.
		var connGrouping = Streams.GroupBy(s => ConnectionGroupping.TryGetValue2(s) ?? -1).ToArray();

		var index = 0;

		foreach (var g in connGrouping)
		{
			// Entry fields: First is the stream, Second its tables, Third the number of polls
			// still to skip, Fourth the last replication state seen.
			var entries = g.Select(CreateStreamEntry).ToArray();

			if (_streamCpus == null || _streamCpus.Length != connGrouping.Length)
				_streamCpus = Connections.GetProcessorCoreRightForStreams(connGrouping.Length);

			// The thread name drops the _FAST and _REPL suffixes, for example "FUTTRADE, DEALS".
			CreateThread(GroupKind.Stream,
				"{0}".Put(entries.Select(p => p.First.Name.Replace("_FAST", string.Empty).Replace("_REPL", string.Empty)).Join(", ")),
				_streamCpus[index++],
				OpenStreams, ProcessStreamStates, CloseStreams);

			void OpenStreams(IConnectionSettings settings, ITransactionConnector connector)
			{
				foreach (var entry in entries)
					OpenStream(entry, settings);
			}

			void ProcessStreamStates(IConnectionSettings settings, Action<Exception> errorHandler)
			{
				// While the group connection is not active, streams with a replication state are
				// resumed; errors are reported per stream, so one failure does not stop the rest.
				if (settings.GetConnection().GetState() != ConnectionState2.Active)
				{
					foreach (var entry in entries)
					{
						var stream = entry.First;

						try
						{
							stream.RaiseLog(LocalizedStrings.Str2753);

							if (stream.GetConnection().GetReplicationState() != default(ConnectionState2))
								stream.GetConnection().ResumeReplication();
						}
						catch (Exception ex)
						{
							errorHandler(GetStreamException(stream, ex));
						}
					}

					return;
				}

				foreach (var entry in entries)
				{
					var stream = entry.First;
					var failed = false;

					try
					{
						// Back-off: after a failure Third is 10000, and each poll decrements it,
						// so the stream is skipped for 10000 polls.
						if (entry.Third > 0)
						{
							entry.Third--;
							continue;
						}

						var tableStream = stream.GetConnection();
						var state = tableStream.GetReplicationState();

						// Error resumes replication and starts the back-off; the default state
						// resets revisions and reopens, logging whether this is a first open based
						// on Fourth.
						if (state == ConnectionState2.Error || state == default(ConnectionState2))
						{
							stream.RaiseLog(LocalizedStrings.Str2754Params.Put(state));

							if (state == ConnectionState2.Error)
							{
								tableStream.ResumeReplication();
								failed = true;
							}
							else
							{
								RevisionManager.Reset(stream);
								tableStream.Open();
								stream.RaiseLog(LocalizedStrings.Str2755Params.Put(entry.Fourth == default(ConnectionState2) ? LocalizedStrings.Str2756 : LocalizedStrings.Str2757));
							}
						}
						else
						{
							RevisionManager.Connected(stream);

							// Reassigning entries also changes what the open and close callbacks
							// see, because all three capture the same variable. The running
							// foreach keeps enumerating the old array.
							if (ReferenceEquals(stream, anonymousOrdersBook) && stream.IsOnline)
							{
								stream.RaiseLog(LocalizedStrings.Str2758Params.Put(stream, ordersLogStream.Name));

								CloseStream(entry);

								var ordersLogEntry = new RefQuadruple<PlazaStream, PlazaTable[], int, ConnectionState2>(ordersLogStream, ordersLogPair.Value, 0, ConnectionState2.Closed);

								entries = entries.Where(IsNotPrimaryStream).Concat(new[] { ordersLogEntry }).ToArray();
								// The AnonymousOrdersLog revision is saved before the orders log
								// opens, so it can be restored later.
								ordersLogRevision = ordersLogStream.GetRegistry().GetTableRegistry().AnonymousOrdersLog.Revision;

								OpenStream(ordersLogEntry, settings);
							}
							else if (ReferenceEquals(stream, ordersLogStream) && ordersLogRevision != null && ordersLogStream.GetRevision() != 0)
							{
								// The revision is restored once the orders log reports a nonzero
								// revision; clearing ordersLogRevision makes this happen only
								// once.
								tableStream.ResumeReplication();
								ordersLogStream.GetRegistry().GetTableRegistry().AnonymousOrdersLog.SetRevision(ordersLogRevision.Value);
								ordersLogRevision = null;
							}
						}

						// The stored state drives the first-open or reopen log message next time.
						entry.Fourth = state;
					}
					catch (Exception ex)
					{
						errorHandler(GetStreamException(stream, ex));
						failed = true;
					}

					if (failed)
						entry.Third = 10000;
				}
			}

			void CloseStreams(IConnectionSettings settings)
			{
				foreach (var entry in entries)
					CloseStream(entry);
			}

			bool IsNotPrimaryStream(RefQuadruple<PlazaStream, PlazaTable[], int, ConnectionState2> entry)
			{
				return !ReferenceEquals(entry.First, anonymousOrdersBook);
			}
		}

		// Third starts at 0, so a new entry is polled at once.
		RefQuadruple<PlazaStream, PlazaTable[], int, ConnectionState2> CreateStreamEntry(PlazaStream stream)
		{
			return new RefQuadruple<PlazaStream, PlazaTable[], int, ConnectionState2>(stream, tables[stream], 0, ConnectionState2.Closed);
		}
	}

	private static void OpenStream(RefQuadruple<PlazaStream, PlazaTable[], int, ConnectionState2> entry, IConnectionSettings settings)
	{
		var stream = entry.First;

		stream.RaiseLog(LocalizedStrings.Str2759);
		// The connection is set before the tables subscribe; CloseStream does the reverse order.
		stream.SetConnection(settings.GetConnection().CreateTableStream(stream, entry.Second));

		foreach (var table in entry.Second)
			table.SubscribeEvents(stream);
	}

	private static void CloseStream(RefQuadruple<PlazaStream, PlazaTable[], int, ConnectionState2> entry)
	{
		var stream = entry.First;
		var strmTables = entry.Second;

		stream.RaiseLog(LocalizedStrings.Str2760);

		foreach (var table in strmTables)
			table.UnsubscribeEvents(stream);

		stream.SetConnection(null);
		stream.RaiseLog(LocalizedStrings.Str2761);
	}

	internal override void ResetRevisionState()
	{
		base.ResetRevisionState();
		// Clears the revisions held by the revision manager as well as the base state.
		RevisionManager.Reset();
	}

	private static Exception GetStreamException(PlazaStream stream, Exception error)
	{
		if (stream == null)
			throw new ArgumentNullException(nameof(stream));

		if (error == null)
			throw new ArgumentNullException(nameof(error));

		// Wraps the error in a message that names the stream.
		return new InvalidOperationException(LocalizedStrings.Str2762Params.Put(stream), error);
	}

	/// <inheritdoc />
	protected override void DisposeManaged()
	{
		// Revision state is reset before the revision manager and the base are disposed.
		ResetRevisionState();
		RevisionManager.Dispose();
		base.DisposeManaged();
	}
}
