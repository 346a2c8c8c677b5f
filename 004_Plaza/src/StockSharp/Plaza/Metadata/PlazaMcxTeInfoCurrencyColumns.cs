namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// <p>Таблица "Общая информация" ("te_info" из схемы "Mcx.ini").</p>
	/// </summary>
	public class PlazaMcxTeInfoCurrencyColumns : PlazaMcxTeInfoColumns
	{
		/// <summary>
		/// Passes "teInfo" rather than the schema name shown in the summary. Keep the spelling
		/// exactly as written.
		/// </summary>
		internal PlazaMcxTeInfoCurrencyColumns() : base(@"teInfo")
		{

		}
	}
}
