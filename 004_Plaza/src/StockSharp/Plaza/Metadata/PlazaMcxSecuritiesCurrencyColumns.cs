namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// <p>Таблица "Список инструментов, разрешенных к обращению" ("securities" из схемы "Mcx.ini").</p>
	/// </summary>
	public class PlazaMcxSecuritiesCurrencyColumns : PlazaMcxSecuritiesColumns
	{
		/// <summary>
		/// <p>Идентификатор сектора.</p>
		/// <p>"SECTORID".</p>
		/// </summary>
		public readonly PlazaColumn SectorId;

		/// <summary>
		/// Uses the same table name as the spot variant. The two types differ only in the extra
		/// columns each one declares.
		/// </summary>
		internal PlazaMcxSecuritiesCurrencyColumns() : base(@"securities")
		{
			// This column exists only in the currency variant of the securities table.
			SectorId = new PlazaColumn(GetTableName(), "SECTORID", typeof(string), false);

		}
	}
}
