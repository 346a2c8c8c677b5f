namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// <p>Абстрактная таблица "Общая информация" ("te_info" из схемы "Mcx.ini").</p>
	/// </summary>
	public abstract class PlazaMcxTeInfoColumns : PlazaColumns
	{
		/// <summary>
		/// <p>Номер торговой сессии.</p>
		/// <p>"SESSION".</p>
		/// </summary>
		public readonly PlazaColumn Session;

		/// <summary>
		/// <p>Текущая версия программного обеспечения TradeExpress.</p>
		/// <p>"TEVERSION".</p>
		/// </summary>
		public readonly PlazaColumn TeVersion;

		/// <summary>
		/// <p>Наименование торговой системы.</p>
		/// <p>"SYSTEMID".</p>
		/// </summary>
		public readonly PlazaColumn SystemId;

		/// <summary>
		/// The table name comes from the subclass. The columns are created after the base
		/// constructor has stored it.
		/// </summary>
		internal PlazaMcxTeInfoColumns(string rs) 
			: base(rs)
		{
			// Session and version are both read as Int32.
			Session = new PlazaColumn(GetTableName(), "SESSION", typeof(Int32), true);

			TeVersion = new PlazaColumn(GetTableName(), "TEVERSION", typeof(Int32), true);

			SystemId = new PlazaColumn(GetTableName(), "SYSTEMID", typeof(string), true);

		}
	}
}
