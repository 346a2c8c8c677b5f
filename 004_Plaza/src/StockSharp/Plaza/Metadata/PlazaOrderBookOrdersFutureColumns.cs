namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// <p>Таблица "Неторговые заявки на расширенных фьючерсах, опционах и фьючерсах" ("orderbook_orders" из схемы "Fut.ini").</p>
	/// </summary>
	public class PlazaOrderBookOrdersFutureColumns : PlazaOrderBookOrdersDerivativeColumns
	{
		/// <summary>
		/// Declares no columns. Shares the table name with the option variant.
		/// </summary>
		internal PlazaOrderBookOrdersFutureColumns() : base(@"orderbook_orders")
		{

		}
	}
}
