namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// Колонки таблицы common_repl.future.
	/// </summary>
	public class PlazaCommonFutureColumns : PlazaCommonDerivativeColumns
	{
		/// <summary>
		/// quote - Последняя котировка.
		/// </summary>
		public readonly PlazaColumn CurrentQuote;
		
		/// <summary>
		/// theorpricestate - Текущая рыночная котировка.
		/// </summary>
		public readonly PlazaColumn CurrentMarketQuote;

		/// <summary>
		/// Adds the two quote columns to the shared set. The base has already built the common
		/// columns under common_repl.future by this point.
		/// </summary>
		internal PlazaCommonFutureColumns()
			: base("common_repl.future")
		{
			CurrentQuote = new PlazaColumn(Name, "quote", typeof(decimal), false);
			CurrentMarketQuote = new PlazaColumn(Name, "theorpricestate", typeof(decimal), false);
		}
	}
}
