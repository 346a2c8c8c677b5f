namespace StockSharp.Plaza.Metadata
{
	using StockSharp.Plaza;

	/// <summary>
	/// Описание таблицы FORTS_OS_REPL.
	/// </summary>
	public class PlazaSessionSettlementOptionColumns : PlazaSessionSettlementDerivativeColumns
	{
		/// <summary>
		/// Волатильность опциона (для соответствующей даты).
		/// </summary>
		public readonly PlazaColumn Volatility;
		/// <summary>
		/// Теоретическая цена опциона.
		/// </summary>
		public readonly PlazaColumn TheoreticalPrice;

		/// <summary>
		/// This adds volatility and theoretical price to the shared four settlement columns.
		/// </summary>
		internal PlazaSessionSettlementOptionColumns()
			: base("FORTS_OS_REPL")
		{
			Volatility = new PlazaColumn(Name, "volatility", typeof(decimal), true);
			// The field is TheoreticalPrice but the table column is "tsvar"; lookups go by the
			// column name.
			TheoreticalPrice = new PlazaColumn(Name, "tsvar", typeof(decimal), true);
		}
	}
}
