namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// Описание таблицы SESS_SETTL_REPL.
	/// </summary>
	public abstract class PlazaSessionSettlementDerivativeColumns : PlazaColumns
	{
		/// <summary>
		/// Идентификатор строки в таблице SESS_SETTL_REPL. Связь с таблицей SESS_SETTL_REPL.SESS_ID.
		/// </summary>
		public readonly PlazaColumn SessionId;
		/// <summary>
		/// Дата клиринга, к которому относятся данные по оценке стоимости инструмента и ЦБ, а также дата кодирования итогов клиринга для идентификации.
		/// </summary>
		public readonly PlazaColumn ClearingDate;
		/// <summary>
		/// Полное название ценной бумаги, по которой была проведена оценка стоимости.
		/// </summary>
		public readonly PlazaColumn Isin;
		/// <summary>
		/// Идентификатор инструмента, по которому была проведена оценка стоимости или информация содержит его расчетную цену.
		/// </summary>
		public readonly PlazaColumn IsinId;

		/// <summary>
		/// This is the shared base for FORTS_SS_REPL and FORTS_OS_REPL. Nothing hides Name here, so
		/// plain Name is the table name.
		/// </summary>
		internal PlazaSessionSettlementDerivativeColumns(string name)
			: base(name)
		{
			SessionId = new PlazaColumn(Name, "sess_id", typeof(int), true);
			ClearingDate = new PlazaColumn(Name, "clearing_d", typeof(DateTime), true);
			Isin = new PlazaColumn(Name, "isin", new PlazaStringType(25), true);
			IsinId = new PlazaColumn(Name, "isin_id", typeof(int), true);
		}
	}
}
