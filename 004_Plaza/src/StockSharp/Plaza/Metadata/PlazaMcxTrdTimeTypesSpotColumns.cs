namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// <p>Таблица "Типы событий режимов торгов" ("trdtimetypes" из схемы "Mcx.ini").</p>
	/// </summary>
	public class PlazaMcxTrdTimeTypesSpotColumns : PlazaMcxTrdTimeTypesColumns
	{
		/// <summary>
		/// Identical to the currency variant apart from the type.
		/// </summary>
		internal PlazaMcxTrdTimeTypesSpotColumns() : base(@"trdTimeTypes")
		{

		}
	}
}
