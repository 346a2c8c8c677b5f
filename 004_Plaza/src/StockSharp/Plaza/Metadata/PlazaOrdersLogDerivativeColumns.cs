namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// <p>Абстрактная таблица "История исполнения неторговых заявок на расширенных фьючерсах, опционах и фьючерсах" ("orders_log" из схемы "Fut.ini").</p>
	/// </summary>
	public abstract class PlazaOrdersLogDerivativeColumns : PlazaOrdersDerivativeColumns
	{
		/// <summary>
		/// <p>Идентификатор сделки.</p>
		/// <p>"DEALID".</p>
		/// </summary>
		public readonly PlazaColumn DealId;

		/// <summary>
		/// <p>Цена сделки.</p>
		/// <p>"DEALPRICE".</p>
		/// </summary>
		public readonly PlazaColumn DealPrice;

		/// <summary>
		/// Adds the deal columns to the full set of inherited order columns. Both are created with
		/// the false flag.
		/// </summary>
		internal PlazaOrdersLogDerivativeColumns(string rs) 
			: base(rs)
		{
			// DealId is read as Int64, the same type as DEALID in the multi-leg deals table.
			DealId = new PlazaColumn(GetTableName(), "DEALID", typeof(Int64), false);

			DealPrice = new PlazaColumn(GetTableName(), "DEALPRICE", typeof(PlazaDecimal), false);

		}
	}
}
