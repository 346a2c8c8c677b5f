namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// <p>Таблица "Системное время" ("te_systime" из схемы "Mcx.ini").</p>
	/// </summary>
	public class PlazaMcxTeSysTimeCurrencyColumns : PlazaMcxTeSysTimeColumns
	{
		/// <summary>
		/// Passes "SysTime" as the table name. Its casing differs from the schema name in the
		/// summary.
		/// </summary>
		internal PlazaMcxTeSysTimeCurrencyColumns() : base(@"SysTime")
		{

		}
	}
}
