namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// <p>Таблица "Время торгов" ("trade_time" из схемы "Mcx.ini").</p>
	/// </summary>
	public class PlazaMcxTradeTimeCurrencyColumns : PlazaMcxTradeTimeColumns
	{
		/// <summary>
		/// Passes "current" as the table name, which differs from the schema name in the summary.
		/// </summary>
		internal PlazaMcxTradeTimeCurrencyColumns() : base(@"current")
		{

		}
	}
}
