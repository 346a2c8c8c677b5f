namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// <p>Таблица "Время торгов" ("trade_time" из схемы "Mcx.ini").</p>
	/// </summary>
	public class PlazaMcxTradeTimeSpotColumns : PlazaMcxTradeTimeColumns
	{
		/// <summary>
		/// Same table name as the currency variant. Declares no columns of its own.
		/// </summary>
		internal PlazaMcxTradeTimeSpotColumns() : base(@"current")
		{

		}
	}
}
