namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// Колонки таблицы common_repl.option.
	/// </summary>
	public class PlazaCommonOptionColumns : PlazaCommonDerivativeColumns
	{
		/// <summary>
		/// kind - Признак спр. опциона.
		/// </summary>
		public readonly PlazaColumn IsinIsSpec;

		/// <summary>
		/// Only the kind column is added, and it is read as a bool flag.
		/// </summary>
		internal PlazaCommonOptionColumns()
			: base("common_repl.option")
		{
			IsinIsSpec = new PlazaColumn(Name, "kind", typeof(bool), false);
		}
	}
}
