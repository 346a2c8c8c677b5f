namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// Колонки таблицы fut_risk_repl.mmrules.
	/// </summary>
	public class PlazaMarketMakingRuleColumns : PlazaColumns
	{
		/// <summary>
		/// isin_id - Внутренний код ФИ.
		/// </summary>
		public readonly PlazaColumn IsinId;

		/// <summary>
		/// sess_id - Внутренний код текущей сессии.
		/// </summary>
		public readonly PlazaColumn SessionId;

		/// <summary>
		/// client_code - Торговый счет.
		/// </summary>
		public readonly PlazaColumn ClientCode;

		internal PlazaMarketMakingRuleColumns()
			: base("fut_risk_repl.mmrules")
		{
			// Only three columns are set, each once, in a different order from their declarations.
			SessionId = new PlazaColumn(Name, "sess_id", typeof(int), true);
			ClientCode = new PlazaColumn(Name, "client_code", typeof(string), true);
			IsinId = new PlazaColumn(Name, "isin_id", typeof(int), true);
		}
	}
}
