/*
 * Adds cur_quote and cur_market_quote to the shared derivative columns and fixes the table name to
 * PlazaTable.CommonFuture, giving 30 columns in all.
 */
namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// Информация по деривативу. Общая для фьючей и опционов.
	/// </summary>
	public class PlazaCommonFutureColumns : PlazaCommonDerivativeColumns
	{
		public readonly PlazaColumn CurrentQuote;
		public readonly PlazaColumn CurrentMarketQuote;

		internal PlazaCommonFutureColumns()
			: base(PlazaTable.CommonFuture)
		{
			CurrentQuote = new PlazaColumn(this.GetTableName(), "cur_quote", ResourceStrings.DecodeString(1600613510), false);
			CurrentMarketQuote = new PlazaColumn(this.GetTableName(), "cur_market_quote", ResourceStrings.DecodeString(1600613510), false);
		}
	}
}
