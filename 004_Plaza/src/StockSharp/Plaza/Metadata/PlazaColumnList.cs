/*
 * Keeps the ordered, synchronized set of one table's columns, with each column's stored index
 * equal to its position: indices shift on insert and remove, and a removed column gets -1. Columns
 * that are not fake are also kept in a second set. Columns named ReplID, ReplRev and ReplAct are
 * remembered for direct access. Once a parent table is set, every current and later column must
 * carry that table's name.
 */
namespace StockSharp.Plaza.Metadata
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Ecng.Collections;
	using Ecng.Common;

	/// <summary>
	/// Список колонок.
	/// </summary>
	public sealed class PlazaColumnList : SynchronizedSet<PlazaColumn>
	{
		private PlazaTable _table;
		/// <summary>
		/// Holds the added columns that are not fake; fake columns stay only in the main set and
		/// cannot be removed.
		/// </summary>
		private readonly SynchronizedSet<PlazaColumn> _ownColumns = new SynchronizedSet<PlazaColumn>();

		internal PlazaColumnList()
		{
		}

		internal PlazaTable Table
		{
			set { SetParentTable(value); }
		}

		/// <summary>
		/// Колонки, добавленные пользователем (не обязательные).
		/// </summary>
		public IEnumerable<PlazaColumn> GetExtensionColumns()
		{
			// Copied to an array, so later changes to the list do not alter the returned sequence.
			return this.Where(c => !c.IsRequired).ToArray();
		}

		internal PlazaTable GetParentTable()
		{
			return _table;
		}

		/// <summary>
		/// Checks every current column before the table is stored, so one mismatched column leaves
		/// the previous table in place.
		/// </summary>
		internal void SetParentTable(PlazaTable table)
		{
			if (table == null)
				throw new ArgumentNullException(nameof(table));

			foreach (var column in this)
				VerifyColumn(column, table);

			_table = table;
		}

		/// <summary>
		/// Set when a column named PlazaTable.ReplID is added or inserted; GetFirstColumn returns
		/// it, and it is null before that.
		/// </summary>
		private PlazaColumn _replId;

		internal PlazaColumn GetFirstColumn()
		{
			return _replId;
		}

		private void SetReplId(PlazaColumn replId)
		{
			_replId = replId;
		}

		private PlazaColumn _replRev;

		internal PlazaColumn GetSecondColumn()
		{
			return _replRev;
		}

		private void SetReplRev(PlazaColumn replRev)
		{
			_replRev = replRev;
		}

		private PlazaColumn _replAct;

		internal PlazaColumn GetThirdColumn()
		{
			return _replAct;
		}

		private void SetReplAct(PlazaColumn replAct)
		{
			_replAct = replAct;
		}

		internal IEnumerable<PlazaColumn> GetOwnColumns()
		{
			return _ownColumns;
		}

		/// <summary>
		/// Найти по имени.
		/// </summary>
		/// <param name="name">Имя колонки.</param>
		/// <returns>Колонка.</returns>
		public PlazaColumn this[string name]
		{
			// Returns the first column whose Name matches exactly, or null when none does.
			get { return this.FirstOrDefault(c => c.Name == name); }
		}

		internal IEnumerable<string> GetColumnNames()
		{
			return this.Select(c => c.Name);
		}

		/// <summary>
		/// Вызывается перед добавлением новой колонки.
		/// </summary>
		/// <param name="column">Новая колонка.</param>
		/// <returns>Добавить ли колонку в коллекцию.</returns>
		protected override bool OnAdding(PlazaColumn column)
		{
			if (column == null)
				throw new ArgumentNullException(nameof(column));

			// An index other than -1 means the column already sits in a list, so one column object
			// cannot be added twice or to two lists.
			if (column.GetIndex() != -1)
				throw new ArgumentException(LocalizedStrings.Str1208Params.Put(column.Name), nameof(column));

			if (Contains(column))
				throw new ArgumentException(LocalizedStrings.Str1149Params.Put(column.Name), nameof(column));

			if (GetParentTable() != null)
				VerifyColumn(column, GetParentTable());

			if (!column.IsFake())
				_ownColumns.Add(column);

			// Taken before base.OnAdding stores the column, so with three columns present the new
			// one gets index 3, its position at the end.
			column.SetIndex(Count);

			switch (column.Name)
			{
				case PlazaTable.ReplID:
					SetReplId(column);
					break;
				case PlazaTable.ReplRev:
					SetReplRev(column);
					break;
				case PlazaTable.ReplAct:
					SetReplAct(column);
					break;
			}

			return base.OnAdding(column);
		}

		/// <summary>
		/// Вызывается перед очисткой коллекции.
		/// </summary>
		/// <returns>Очищать ли коллекцию.</returns>
		protected override bool OnClearing()
		{
			// Clearing is not supported and this always throws, so columns can leave only one at a
			// time through OnRemoving.
			throw new NotSupportedException(ResourceStrings.DecodeString(1600612849));
		}

		/// <summary>
		/// Вызывается перед удалением колонки из коллекции.
		/// </summary>
		/// <param name="column">Удаляемая колонка.</param>
		/// <returns>Удалять ли колонку из коллекции.</returns>
		protected override bool OnRemoving(PlazaColumn column)
		{
			if (column == null)
				throw new ArgumentNullException(nameof(column));

			if (column.IsFake())
				throw new ArgumentException(LocalizedStrings.Str1209Params.Put(column.Name));

			_ownColumns.Remove(column);

			// Closes the gap: removing index 1 from columns 0, 1, 2 turns the third column's index
			// from 2 into 1.
			foreach (var c in this)
			{
				if (c.GetIndex() > column.GetIndex())
					c.SetIndex(c.GetIndex() - 1);
			}

			column.SetIndex(-1);

			return base.OnRemoving(column);
		}

		/// <summary>
		/// Вызывается перед вставкой колонки в коллекцию.
		/// </summary>
		/// <param name="index">Индекс, по которому вставляется элемент.</param>
		/// <param name="column">Вставляемая колонка.</param>
		/// <returns>Вставлять ли колонку в коллекцию.</returns>
		protected override bool OnInserting(int index, PlazaColumn column)
		{
			if (Contains(column))
				throw new ArgumentException(LocalizedStrings.Str1149Params.Put(column.Name), nameof(column));

			if (GetParentTable() != null)
				VerifyColumn(column, GetParentTable());

			if (!column.IsFake())
				_ownColumns.Add(column);

			// Runs before the new column is stored, so inserting at 1 into indices 0, 1, 2 moves
			// them to 0, 2, 3 and the new column takes 1.
			foreach (var c in this)
			{
				if (c.GetIndex() >= index)
					c.SetIndex(c.GetIndex() + 1);
			}

			column.SetIndex(index);

			switch (column.Name)
			{
				case PlazaTable.ReplID:
					SetReplId(column);
					break;
				case PlazaTable.ReplRev:
					SetReplRev(column);
					break;
				case PlazaTable.ReplAct:
					SetReplAct(column);
					break;
			}

			return base.OnInserting(index, column);
		}

		private static void VerifyColumn(PlazaColumn column, PlazaTable table)
		{
			if (column == null)
				throw new ArgumentNullException(nameof(column));

			// Compares the table name stored in the column with the table's Name, so a column
			// built for another table is rejected.
			if (column.GetTableName() != table.Name)
				throw new ArgumentException(LocalizedStrings.Str1210Params.Put(column.Name, column.GetTableName(), table.Name));
		}
	}
}
