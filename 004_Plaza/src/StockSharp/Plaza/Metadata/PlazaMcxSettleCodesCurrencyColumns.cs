namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// <p>Таблица "Список кодов расчетов" ("settlecodes" из схемы "Mcx.ini").</p>
	/// </summary>
	public class PlazaMcxSettleCodesCurrencyColumns : PlazaMcxSettleCodesColumns
	{
		/// <summary>
		/// Declares no columns of its own. The whole layout comes from the base class.
		/// </summary>
		internal PlazaMcxSettleCodesCurrencyColumns() : base(@"settlecodes")
		{

		}
	}
}
