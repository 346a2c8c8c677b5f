namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// <p>Таблица "Сделки" ("trades" из схемы "Mcx.ini").</p>
	/// </summary>
	public class PlazaMcxTradesCurrencyColumns : PlazaMcxTradesColumns
	{
		/// <summary>
		/// <p>Объем сделки.</p>
		/// <p>"VALUE".</p>
		/// </summary>
		public readonly PlazaColumn Value;

		/// <summary>
		/// <p>Накопленный купонный доход на дату заключения сделки.</p>
		/// <p>"ACCRUEDINT".</p>
		/// </summary>
		public readonly PlazaColumn Accruedint;

		/// <summary>
		/// Adds the same two column names as the spot variant, but reads them as PlazaDecimal.
		/// </summary>
		internal PlazaMcxTradesCurrencyColumns() : base(@"trades")
		{
			Value = new PlazaColumn(GetTableName(), "VALUE", typeof(PlazaDecimal), false);

			// The field name differs in case from AccruedInt in the securities table. Any code
			// that refers to it has to use this exact spelling.
			Accruedint = new PlazaColumn(GetTableName(), "ACCRUEDINT", typeof(PlazaDecimal), false);

		}
	}
}
