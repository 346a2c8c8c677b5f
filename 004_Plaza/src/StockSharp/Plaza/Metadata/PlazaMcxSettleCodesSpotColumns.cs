namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// <p>Таблица "Список кодов расчетов" ("settlecodes" из схемы "Mcx.ini").</p>
	/// </summary>
	public class PlazaMcxSettleCodesSpotColumns : PlazaMcxSettleCodesColumns
	{
		/// <summary>
		/// Identical to the currency variant apart from the type. The table name is the same.
		/// </summary>
		internal PlazaMcxSettleCodesSpotColumns() : base(@"settlecodes")
		{

		}
	}
}
