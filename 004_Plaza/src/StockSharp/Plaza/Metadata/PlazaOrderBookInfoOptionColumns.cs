namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// <p>Таблица "Общие параметры выставленных за все время торгов неторговых заявок" ("orderbook_info" из схемы "Fut.ini").</p>
	/// </summary>
	public class PlazaOrderBookInfoOptionColumns : PlazaOrderBookInfoDerivativeColumns
	{
		/// <summary>
		/// Identical to the future variant apart from the type.
		/// </summary>
		internal PlazaOrderBookInfoOptionColumns() : base(@"orderbook_info")
		{

		}
	}
}
