namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// <p>Таблица "Неторговые заявки на расширенных фьючерсах, опционах и фьючерсах" ("orderbook_orders" из схемы "Fut.ini").</p>
	/// </summary>
	public abstract class PlazaOrderBookOrdersDerivativeColumns : PlazaOrdersDerivativeColumns
	{
		/// <summary>
		/// <p>Дата выставления исходной заявки к текущему моменту.</p>
		/// <p>"INITMOMENT".</p>
		/// </summary>
		public readonly PlazaColumn InitMoment;

		/// <summary>
		/// <p>Количество контрактов в исходной заявке.</p>
		/// <p>"INITAMOUNT".</p>
		/// </summary>
		public readonly PlazaColumn InitAmount;

		/// <summary>
		/// Adds the initial moment and amount to the full set of inherited order columns.
		/// </summary>
		internal PlazaOrderBookOrdersDerivativeColumns(string rs) 
			: base(rs)
		{
			InitMoment = new PlazaColumn(GetTableName(), "INITMOMENT", typeof(DateTime), true);

			// InitAmount is Int32, like the contract counts in the other tables.
			InitAmount = new PlazaColumn(GetTableName(), "INITAMOUNT", typeof(Int32), true);

		}
	}
}
