namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// <p>Таблица "Типы событий режимов торгов" ("trdtimetypes" из схемы "Mcx.ini").</p>
	/// </summary>
	public class PlazaMcxTrdTimeTypesCurrencyColumns : PlazaMcxTrdTimeTypesColumns
	{
		/// <summary>
		/// Declares no columns. The table name is "trdTimeTypes" in this exact casing.
		/// </summary>
		internal PlazaMcxTrdTimeTypesCurrencyColumns() : base(@"trdTimeTypes")
		{

		}
	}
}
