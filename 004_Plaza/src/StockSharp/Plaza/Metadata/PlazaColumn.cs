/*
 * Describes one table column: its name, type, whether it is required, its table, and a position
 * assigned later through SetIndex.
 */
namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// Колонка таблицы.
	/// </summary>
	public sealed class PlazaColumn
	{
		private readonly string _tableName;
		/// <summary>
		/// Stays -1 until SetIndex assigns a position, so GetIndex returns -1 for a column not yet
		/// placed.
		/// </summary>
		private int _index = -1;

		internal PlazaColumn(string tableName, string name, PlazaType type, bool isRequired = false)
		{
			// Only the type is checked for null.
			if (type == null)
				throw new ArgumentNullException(nameof(type));

			_tableName = tableName;
			Name = name;
			PlazaType = type;
			IsRequired = isRequired;
		}

		/// <summary>
		/// Название.
		/// </summary>
		public string Name { get; }

		/// <summary>
		/// Тип.
		/// </summary>
		public PlazaType PlazaType { get; }

		/// <summary>
		/// Обязательная ли колонка.
		/// </summary>
		public bool IsRequired { get; }

		internal string GetTableName() => _tableName;

		internal int GetIndex() => _index;

		internal void SetIndex(int index) => _index = index;

		internal bool IsFake() => false;

		/// <summary>
		/// For example, table orders_log and column ID_DEAL give orders_log.ID_DEAL.
		/// </summary>
		internal string GetId() => _tableName + "." + Name;

		internal string GetPrefix() => _tableName;

		/// <inheritdoc />
		public override string ToString() => Name;
	}
}
