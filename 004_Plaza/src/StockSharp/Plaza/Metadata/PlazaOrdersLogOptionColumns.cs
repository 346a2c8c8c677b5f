namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// <p>Таблица "История исполнения неторговых заявок на расширенных фьючерсах, опционах и фьючерсах" ("orders_log" из схемы "Fut.ini").</p>
	/// </summary>
	public class PlazaOrdersLogOptionColumns : PlazaOrdersLogDerivativeColumns
	{
		/// <summary>
		/// Identical to the future variant apart from the type.
		/// </summary>
		internal PlazaOrdersLogOptionColumns() : base(@"orders_log")
		{

		}
	}
}
