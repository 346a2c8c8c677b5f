namespace StockSharp.Plaza.Metadata
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;

	using Ecng.Collections;
	using Ecng.Common;
	using Ecng.Serialization;

	using StockSharp.Localization;
	using StockSharp.Messages;

	/// <summary>
	/// Таблица.
	/// </summary>
	[TypeSchemaFactory(SearchBy.Properties, VisibleScopes.Both)]
	[EntityFactory(typeof(UnitializedEntityFactory<PlazaTable>))]
	public class PlazaTable
	{
		/// <summary>
		/// Названия колонок репликации.
		/// </summary>
		public const string ReplID = "replID", ReplRev = "replRev", ReplAct = "replAct";

		/// <summary>
		/// Является ли это таблицей фьючерсов.
		/// </summary>
		internal readonly bool IsSingleSecurityType;

		/// <summary>
		/// The revision starts at 0, and a flush also resets it to 0.
		/// </summary>
		private long _revision;
		private PlazaStream _stream;

		/// <summary>
		/// The order matters: stream and metadata must be set before Id and Name are read. Only the
		/// columns marked IsRequired join the list.
		/// </summary>
		internal PlazaTable(string description, PlazaStream stream, PlazaColumns metadata, params SecurityTypes[] securityTypes)
		{
			if (description.IsEmpty())
				throw new ArgumentException("description");

			if (stream == null)
				throw new ArgumentNullException("stream");

			if (metadata == null)
				throw new ArgumentNullException("metadata");

			if (securityTypes == null)
				throw new ArgumentNullException("securityTypes");

			Description = description;

			_stream = stream;
			Metadata = metadata;
			SecurityTypes = securityTypes;

			// Id joins the stream name and the table name; for example, stream "S" and table
			// "FORTS_MSG_REPL" give "S-FORTS_MSG_REPL".
			Id = GetStream().Name + "-" + Name;

			Columns = new PlazaColumnList { Table = this };
			// The table registers itself in its stream under Name.
			GetStream().Tables.Add(Name, this);

			Columns.AddRange(metadata.AllColumns.Where(c => c.IsRequired));

			// This is true only for exactly one security type, Future. The Count check keeps
			// Single from throwing on an empty or multi-type list.
			IsSingleSecurityType = securityTypes.Count() == 1 && securityTypes.Single() == Messages.SecurityTypes.Future;
		}

		internal PlazaStream GetStream()
		{
			return _stream;
		}

		/// <summary>
		/// Метаданные.
		/// </summary>
		public PlazaColumns Metadata { get; private set; }

		/// <summary>
		/// Глобальный идентификатор.
		/// </summary>
		public string Id { get; private set; }

		/// <summary>
		/// Название.
		/// </summary>
		public string Name
		{
			get { return Metadata.Name; }
		}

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
		public string Description { get; private set; }

		/// <summary>
		/// Виды бумаг, по которым происходит репликация таблицы.
		/// </summary>
		public IEnumerable<SecurityTypes> SecurityTypes { get; private set; }

		/// <summary>
		/// Список столбцов таблицы.
		/// </summary>
		public PlazaColumnList Columns { get; private set; }

		/// <summary>
		/// Номер текущей ревизии.
		/// </summary>
		public long Revision
		{
			get { return _revision; }
		}

		/// <summary>
		/// RevisionChanged fires only when the value actually changes.
		/// </summary>
		internal void SetRevision(long revision)
		{
			if (_revision == revision)
				return;

			_revision = revision;
			RevisionChanged.SafeInvoke();
		}

		/// <summary>
		/// From 0 this stays 0; otherwise it is one past the current revision, so 5 gives 6.
		/// </summary>
		internal long GetNextRevision()
		{
			if (Revision != 0)
				return Revision + 1;

			return 0;
		}

		/// <summary>
		/// Событие, вызываемое перед началом транзакции изменения данных.
		/// </summary>
		public event Action Begin;

		/// <summary>
		/// Событие, вызываемое по окончанию транзакции изменения данных.
		/// </summary>
		public event Action<PlazaTable> End;

		/// <summary>
		/// Событие, вызываемое при очистке таблицы.
		/// </summary>
		public event Action<PlazaTable, long> Cleared;

		/// <summary>
		/// Событие, вызываемое после вставки новой записи.
		/// </summary>
		public event Action<PlazaRecord> Inserted;

		/// <summary>
		/// Событие, вызываемое при изменении ревизии.
		/// </summary>
		public event Action RevisionChanged;

		/// <summary>
		/// Событие, вызываемое при обновлении ревизии снепшеном таблицы.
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
		/// Логировать изменения в данных таблицы.
		/// </summary>
		public bool LogTableData { get; set; }

		/// <summary>
		/// isNewFile is true when the file is absent. The header of column names is written only
		/// then, and data rows are appended after it.
		/// </summary>
		private void LogData(string fileName, PlazaRecord record)
		{
			var isNewFile = !File.Exists(fileName);

			using (var writer = new StreamWriter(fileName, true))
			{
				if (isNewFile)
				{
					foreach(var column in Columns)
					{
						writer.Write(column.Name + " ");
					}
					writer.WriteLine();
				}

				foreach (var column in Columns)
				{
					// Values are separated by spaces, and each line keeps a trailing space.
					writer.Write(record.Get<object>(column) + " ");
				}
				writer.WriteLine();
			}
		}

		/// <summary>
		/// With no Inserted subscribers, the row is neither built, logged nor counted, and the
		/// revision stays unchanged.
		/// </summary>
		internal void ApplyRecord(IValueLookup data)
		{
			var handler = Inserted;

			if (handler == null)
				return;

			var record = CreateRecord(data);

			var replRevision = record.ReplRevision;

			// The log file is named after the table, and a row is logged before the revision
			// check, so even a rejected row is written.
			if (LogTableData)
				LogData(Name, record);

			// Revisions must rise strictly. With Revision at 10, an incoming 10 or 9 throws.
			if (Revision >= replRevision)
				throw new ArgumentOutOfRangeException("replRevision", replRevision, LocalizedStrings.Str2763Params.Put(this, Revision));

			// The revision is updated before handlers run, so they already see the new Revision.
			SetRevision(replRevision);
			handler(record);
		}

		private void OnFlushed()
		{
			// Resetting to 0 raises RevisionChanged before Flushed, unless the revision was
			// already 0.
			SetRevision(0);
			Flushed.SafeInvoke(this);
		}

		internal void OnCleared(long replRev)
		{
			// The table takes replRev as its revision before Cleared is raised.
			SetRevision(replRev);
			Cleared.SafeInvoke(this, replRev);
		}

		private PlazaRecord CreateRecord(IValueLookup data)
		{
			return new PlazaRecord(this, data);
		}

		/// <summary>
		/// Возвращает строковое представление таблицы.
		/// </summary>
		/// <returns>Строковое представление.</returns>
		public override string ToString()
		{
			return Id;
		}

		internal void SubscribeEvents(PlazaStream stream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

			// Connected maps to Begin, Disconnected to End, and Resumed to Flushed.
			stream.AddConnected(OnBegin);
			stream.AddDisconnected(OnEnd);
			stream.AddResumed(OnFlushed);
		}

		internal void UnsubscribeEvents(PlazaStream stream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

			// Removal works because these are the same instance method groups that were added.
			stream.RemoveConnected(OnBegin);
			stream.RemoveDisconnected(OnEnd);
			stream.RemoveResumed(OnFlushed);
		}
	}
}
