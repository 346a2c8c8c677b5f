namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// <p>Таблица "Системное время" ("te_systime" из схемы "Mcx.ini").</p>
	/// </summary>
	public class PlazaMcxTeSysTimeSpotColumns : PlazaMcxTeSysTimeColumns
	{
		/// <summary>
		/// Declares no columns. Shares the table name with the currency variant.
		/// </summary>
		internal PlazaMcxTeSysTimeSpotColumns() : base(@"SysTime")
		{

		}
	}
}
