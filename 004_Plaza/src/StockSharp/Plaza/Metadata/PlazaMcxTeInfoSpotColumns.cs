namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// <p>Таблица "Общая информация" ("te_info" из схемы "Mcx.ini").</p>
	/// </summary>
	public class PlazaMcxTeInfoSpotColumns : PlazaMcxTeInfoColumns
	{
		/// <summary>
		/// Same table name as the currency variant. The two types differ only in type identity.
		/// </summary>
		internal PlazaMcxTeInfoSpotColumns() : base(@"teInfo")
		{

		}
	}
}
