/*
 * Mirrors one table of a PlazaStream and re-raises its stream callbacks as public events.
 * AttachToStream subscribes six private handlers to the stream. Row and clear callbacks are
 * filtered by table name, and rows are wrapped in PlazaRecord. The shared _revision tracks the
 * last replication revision accepted: inserts advance it, a clear sets it just below the cleared
 * revision, and a flush resets it to zero. AttachToStreamAlt removes the same six handlers, so it
 * should get the stream passed to AttachToStream.
 */
namespace StockSharp.Plaza.Metadata
{
	using System;
	using System.Collections.Generic;
	using System.IO;

	using Wintellect.PowerCollections;
	using Plaza;

	using Ecng.Common;
	using Ecng.Serialization;

	using StockSharp.BusinessEntities;

	[EntityFactory(typeof(UnitializedEntityFactory<PlazaTable>))]
	[TypeSchemaFactory(SearchBy.Fields, VisibleScopes.NonPublic)]
	public class PlazaTable
	{
		internal readonly bool IsInitialized;

		/// <summary>
		/// Last ReplRevision accepted by OnInserted; starts at zero and is changed only through
		/// UpdateRevision.
		/// </summary>
		private long _revision;

		private PlazaStream _stream;
		private PlazaColumns _columns;

		private string _id;
		private string _name;
		private string _description;
		private IEnumerable<SecurityTypes> _securityTypes;
		private PlazaColumnList _fields;

		internal PlazaStream GetStream()
		{
			return _stream;
		}

		private void SetStream(PlazaStream value)
		{
			_stream = value;
		}

		internal PlazaColumns GetColumns()
		{
			return _columns;
		}

		private void SetColumns(PlazaColumns value)
		{
			_columns = value;
		}

		/// <summary>
		/// Идентификатор таблицы.
		/// </summary>
		public string Id { get { return _id; } private set { _id = value; } }

		/// <summary>
		/// Имя таблицы.
		/// </summary>
		public string Name { get { return _name; } private set { _name = value; } }

		/// <summary>
		/// Имя потока.
		/// </summary>
		public string StreamName
		{
			get { return GetStream().Name; }
		}

		/// <summary>
		/// Описание.
		/// </summary>
		public string Description { get { return _description; } private set { _description = value; } }

		/// <summary>
		/// Применимые типы финансовых инструментов.
		/// </summary>
		public IEnumerable<SecurityTypes> SecurityTypes { get { return _securityTypes; } private set { _securityTypes = value; } }

		/// <summary>
		/// Колонки таблицы.
		/// </summary>
		public PlazaColumnList Columns { get { return _fields; } private set { _fields = value; } }

		/// <summary>
		/// Ревизия таблицы.
		/// </summary>
		public long Revision
		{
			get { return _revision; }
		}

		/// <summary>
		/// RevisionChanged fires only on a real change, so repeated flushes that set zero again
		/// raise nothing.
		/// </summary>
		internal void UpdateRevision(long value)
		{
			if (_revision != value)
			{
				_revision = value;
				RevisionChanged.SafeInvoke();
			}
		}

		/// <summary>
		/// Событие получения начального снимка.
		/// </summary>
		public event Action Begin;

		/// <summary>
		/// Событие окончания получения начального снимка.
		/// </summary>
		public event Action<PlazaTable> End;

		/// <summary>
		/// Событие очистки таблицы.
		/// </summary>
		public event Action<PlazaTable, long> Cleared;

		/// <summary>
		/// Событие добавления новой строки в таблицу.
		/// </summary>
		public event Action<PlazaRecord> Inserted;

		/// <summary>
		/// Событие удаления строки из таблицы.
		/// </summary>
		public event Action<PlazaRecord> Deleted;

		/// <summary>
		/// Событие изменения <see cref="Revision"/>.
		/// </summary>
		public event Action RevisionChanged;

		/// <summary>
		/// Событие происходит после обработки всех сообщений потока.
		/// </summary>
		public event Action<PlazaTable> Flushed;

		private void OnBegin()
		{
			Begin.SafeInvoke();
		}

		private void OnEnd()
		{
			End.SafeInvoke(this);
		}

		/// <summary>
		/// Записывать в лог ли данные, получаемые из таблицы. Включается для отладки.
		/// </summary>
		public bool LogTableData { get; set; }

		private void OnInserted(string tableName, IMessageReader row)
		{
			if (Name == tableName)
			{
				// With no Inserted subscriber the row is not logged, not revision-checked and does
				// not advance Revision.
				if (Inserted != null)
				{
					var record = CreateRecord(row);

					var replRev = record.ReplRevision;

					if (LogTableData)
					{
						// The log file is named after the table and opened in append mode relative
						// to the current directory; the column-name header is written only when
						// the file did not exist before this call.
						var fileName = tableName;

						var exists = File.Exists(fileName);

						var stream = new StreamWriter(fileName, true);

						try
						{
							if (!exists)
							{
								foreach (var column in Columns)
									stream.Write(column.Name + ";");
								stream.WriteLine();
							}

							foreach (var column in Columns)
								stream.Write(record.Get<object>(column) + ";");
							stream.WriteLine();
						}
						finally
						{
							stream.Close();
						}	
					}

					// Revisions must strictly increase: with Revision 5, a row with ReplRevision 6
					// is accepted, while 5 or lower throws before Inserted is raised.
					if (Revision < replRev)
					{
						// Revision is updated before Inserted runs, so subscribers already see the
						// new value.
						UpdateRevision(replRev);
						Inserted(record);
					}
					else
						throw new ArgumentOutOfRangeException("replRev", replRev, "Ревизия записи {0} меньше или равна текущей {1}.".Put(this, Revision));
				}
			}
		}

		private void OnDeleted(string tableName, IMessageReader row)
		{
			if (Name == tableName)
			{
				// Deletes are not filtered by subscribers or revision and leave Revision
				// unchanged.
				Deleted.SafeInvoke(CreateRecord(row));
			}
		}

		private void OnFlushed()
		{
			// After the stream finishes its messages the revision goes back to zero, so the next
			// insert with any positive ReplRevision passes the check.
			UpdateRevision(0);

			Flushed.SafeInvoke(this);
		}

		private void OnCleared(string tableName, long revision)
		{
			if (Name == tableName)
			{
				// Setting revision minus one lets a row carrying exactly the cleared revision pass
				// the strict check: a clear at 100 leaves Revision 99, and a row with ReplRevision
				// 100 is then accepted.
				UpdateRevision(revision - 1);
				Cleared.SafeInvoke(this, revision);
			}
		}

		private PlazaRecord CreateRecord(IMessageReader row)
		{
			// Each record keeps a reference to this table together with the row reader.
			return new PlazaRecord(this, row);
		}

		/// <summary>
		/// Вернуть в строковом виде таблицу <see cref="Id"/>.
		/// </summary>
		/// <returns>Таблица в строковом виде.</returns>
		public override string ToString()
		{
			return Id;
		}

		internal void AttachToStream(PlazaStream stream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

			stream.AddOpenedHandler(OnBegin);
			stream.AddClosedHandler(OnEnd);
			stream.AddReplicationHandler(OnFlushed);
			stream.AddRowInsertedHandler(OnInserted);
			stream.AddRowDeletedHandler(OnDeleted);
			stream.AddRevisionHandler(OnCleared);
		}

		/// <summary>
		/// Unsubscribes each handler AttachToStream added, in the same order, through the stream's
		/// Remove methods.
		/// </summary>
		internal void AttachToStreamAlt(PlazaStream stream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

			stream.RemoveOpenedHandler(OnBegin);
			stream.RemoveClosedHandler(OnEnd);
			stream.RemoveReplicationHandler(OnFlushed);
			stream.RemoveRowInsertedHandler(OnInserted);
			stream.RemoveRowDeletedHandler(OnDeleted);
			stream.RemoveRevisionHandler(OnCleared);
		}

		/// <summary>
		/// Counts inheritance steps down to object: object gives 0, a class deriving directly from
		/// object gives 1, and one more level gives 2.
		/// </summary>
		private static int GetDepth(Type type)
		{
			if (type == typeof(object))
				return 0;

			return GetDepth(type.BaseType) + 1;
		}
	}
}
