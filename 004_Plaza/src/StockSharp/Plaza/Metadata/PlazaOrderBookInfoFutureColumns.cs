namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// <p>Таблица "Общие параметры выставленных за все время торгов неторговых заявок" ("orderbook_info" из схемы "Fut.ini").</p>
	/// </summary>
	public class PlazaOrderBookInfoFutureColumns : PlazaOrderBookInfoDerivativeColumns
	{
		/// <summary>
		/// Declares no columns. Shares the table name with the option variant.
		/// </summary>
		internal PlazaOrderBookInfoFutureColumns() : base(@"orderbook_info")
		{

		}
	}
}
