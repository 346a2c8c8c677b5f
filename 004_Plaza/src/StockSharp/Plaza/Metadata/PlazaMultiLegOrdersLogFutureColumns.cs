namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// <p>Таблица "История изменения неторговых заявок на расширенных фьючерсах" ("multileg_orders_log" из схемы "Fut.ini").</p>
	/// </summary>
	public class PlazaMultiLegOrdersLogFutureColumns : PlazaOrdersDerivativeColumns
	{
		/// <summary>
		/// <p>Цена смежной ноги сделки.</p>
		/// <p>"RATEPRICE".</p>
		/// </summary>
		public readonly PlazaColumn RatePrice;

		/// <summary>
		/// <p>Котировка спреда.</p>
		/// <p>"SWAPPRICE".</p>
		/// </summary>
		public readonly PlazaColumn SwapPrice;

		/// <summary>
		/// Inherits all order columns from PlazaOrdersDerivativeColumns and adds only the two
		/// spread price columns.
		/// </summary>
		internal PlazaMultiLegOrdersLogFutureColumns() : base(@"multileg_orders_log")
		{
			// Read as PlazaDecimal, the same type as the columns of the same name in the multi-leg
			// deals table.
			RatePrice = new PlazaColumn(GetTableName(), "RATEPRICE", typeof(PlazaDecimal), true);

			SwapPrice = new PlazaColumn(GetTableName(), "SWAPPRICE", typeof(PlazaDecimal), true);

		}
	}
}
