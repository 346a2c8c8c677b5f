namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// Описание таблицы таблицы FORTS_SESSCONTENTS_REPL с типом инструмента Option.
	/// </summary>
	public class PlazaSessionContentsOptionColumns : PlazaSessionContentsDerivativeColumns
	{
		/// <summary>
		/// Фьючерсный контракт, на котором базируется опцион.
		/// </summary>
		public readonly PlazaColumn FuturesIsinId;
		/// <summary>
		/// Гарантийное обеспечение для покупателя опциона.
		/// </summary>
		public readonly PlazaColumn BgoC;
		/// <summary>
		/// Гарантийное обеспечение для продавца.
		/// </summary>
		public readonly PlazaColumn BgoNc;
		/// <summary>
		/// Признак "европейского" опциона.
		/// </summary>
		public readonly PlazaColumn IsEuropean;
		/// <summary>
		/// Признак опциона "пут", иначе "колл".
		/// </summary>
		public readonly PlazaColumn IsPut;
		/// <summary>
		/// Цена реализации опциона.
		/// </summary>
		public readonly PlazaColumn Strike;
		/// <summary>
		/// Дата начала периода экспирации.
		/// </summary>
		public readonly PlazaColumn ExpirationStartDate;
		/// <summary>
		/// Дата окончания периода экспирации.
		/// </summary>
		public readonly PlazaColumn ExpirationEndDate;
		/// <summary>
		/// Логическое значение, показывающее способ расчета ГО (маржинальное/премия).
		/// </summary>
		public readonly PlazaColumn BgoBuy;
		/// <summary>
		/// Базовый инструмент.
		/// </summary>
		public readonly PlazaColumn BaseIsinId;

		/// <summary>
		/// This passes the options table name and its instrument class "O" to the shared base.
		/// </summary>
		internal PlazaSessionContentsOptionColumns()
			: base("FORTS_OPTCONTRACT_REPL", "O")
		{
			// The cast bypasses the inherited Name column field, which hides the table name in
			// this hierarchy.
			var tableName = ((PlazaColumns)this).Name;

			FuturesIsinId = new PlazaColumn(tableName, "fut_isin_id", typeof(int), true);
			// bgo_c, bgo_nc and bgo_buy are char(20) text, not numbers.
			BgoC = new PlazaColumn(tableName, "bgo_c", new PlazaStringType(20));
			BgoNc = new PlazaColumn(tableName, "bgo_nc", new PlazaStringType(20), true);
			IsEuropean = new PlazaColumn(tableName, "is_european", typeof(bool));
			// The column name is "put", not "is_put".
			IsPut = new PlazaColumn(tableName, "put", typeof(bool), true);
			Strike = new PlazaColumn(tableName, "strike", typeof(decimal), true);
			// d_exp1 and d_exp2 bound the expiration period: start and end.
			ExpirationStartDate = new PlazaColumn(tableName, "d_exp1", typeof(DateTime));
			ExpirationEndDate = new PlazaColumn(tableName, "d_exp2", typeof(DateTime), true);
			BgoBuy = new PlazaColumn(tableName, "bgo_buy", new PlazaStringType(20), true);
			BaseIsinId = new PlazaColumn(tableName, "base_isin_id", typeof(int));
		}
	}
}
