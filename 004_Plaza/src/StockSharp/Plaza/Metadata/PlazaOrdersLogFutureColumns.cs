namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// <p>Таблица "История исполнения неторговых заявок на расширенных фьючерсах, опционах и фьючерсах" ("orders_log" из схемы "Fut.ini").</p>
	/// </summary>
	public class PlazaOrdersLogFutureColumns : PlazaOrdersLogDerivativeColumns
	{
		/// <summary>
		/// Declares no columns. Shares "orders_log" with the option variant.
		/// </summary>
		internal PlazaOrdersLogFutureColumns() : base(@"orders_log")
		{

		}
	}
}
