namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// <p>Таблица "Неторговые заявки на расширенных фьючерсах, опционах и фьючерсах" ("orderbook_orders" из схемы "Fut.ini").</p>
	/// </summary>
	public class PlazaOrderBookOrdersOptionColumns : PlazaOrderBookOrdersDerivativeColumns
	{
		/// <summary>
		/// Identical to the future variant apart from the type.
		/// </summary>
		internal PlazaOrderBookOrdersOptionColumns() : base(@"orderbook_orders")
		{

		}
	}
}
