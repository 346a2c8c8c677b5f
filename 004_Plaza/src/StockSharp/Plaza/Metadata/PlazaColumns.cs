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

		/// <summary>
		/// Название таблицы.
		/// </summary>
		public string Name => _tableName;

		internal string GetStream() => _tableName;

		/// <summary>
		/// Все колонки: поля базового класса первыми, в порядке объявления.
		/// </summary>
		public System.Collections.Generic.IEnumerable<PlazaColumn> AllColumns
		{
			get
			{
				var columns = new System.Collections.Generic.List<PlazaColumn>();

				// base class first: each level is inserted before the columns of its subclasses
				for (var t = GetType(); t != typeof(object); t = t.BaseType)
				{
					var own = new System.Collections.Generic.List<PlazaColumn>();

					foreach (var info in t.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly))
					{
						if (info.FieldType == typeof(PlazaColumn) && info.GetValue(this) is PlazaColumn column)
							own.Add(column);
					}

					columns.InsertRange(0, own);
				}

				return columns;
			}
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
