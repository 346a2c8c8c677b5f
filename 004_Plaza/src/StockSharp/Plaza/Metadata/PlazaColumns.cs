namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// Родительский класс для колонок.
	/// </summary>
	public abstract class PlazaColumns
	{
		/// <summary>
		/// Every column set carries these three replication columns as long values, named from the
		/// PlazaTable constants.
		/// </summary>
		public readonly PlazaColumn ReplId;

		public readonly PlazaColumn ReplRev;

		public readonly PlazaColumn ReplAct;

		private string _tableName;

		/// <summary>
		/// A null table name throws. The name is stored before the replication columns are built.
		/// </summary>
		internal PlazaColumns(string tableName)
		{
			if (tableName == null)
				throw new ArgumentNullException(nameof(tableName));

			SetTableName(tableName);

			ReplId = new PlazaColumn(tableName, PlazaTable.ReplID, typeof(long), true);
			ReplRev = new PlazaColumn(tableName, PlazaTable.ReplRev, typeof(long), true);
			ReplAct = new PlazaColumn(tableName, PlazaTable.ReplAct, typeof(long), true);
		}

		internal string GetTableName()
		{
			return _tableName;
		}

		private void SetTableName(string tableName)
		{
			_tableName = tableName;
		}
	}
}
