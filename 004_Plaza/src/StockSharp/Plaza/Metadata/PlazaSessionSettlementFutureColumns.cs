namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// Описание таблицы FORTS_SS_REPL.
	/// </summary>
	public class PlazaSessionSettlementFutureColumns : PlazaSessionSettlementDerivativeColumns
	{
		/// <summary>
		/// Расчетная цена фьючерса.
		/// </summary>
		public readonly PlazaColumn SettlementPrice;

		internal PlazaSessionSettlementFutureColumns()
			: base("FORTS_SS_REPL")
		{
			// settl_price is the only column this subclass adds to the shared four.
			SettlementPrice = new PlazaColumn(Name, "settl_price", typeof(decimal), true);
		}
	}
}
