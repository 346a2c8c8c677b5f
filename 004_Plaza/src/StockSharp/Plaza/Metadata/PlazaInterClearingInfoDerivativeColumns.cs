namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// Колонки таблицы fut_risk_repl.interclearing_info_derivatives и fut_risk_repl.interclearing_info_options.
	/// </summary>
	public abstract class PlazaInterClearingInfoDerivativeColumns : PlazaColumns
	{
		/// <summary>
		/// isin_id - Внутренний код ФИ.
		/// </summary>
		public readonly PlazaColumn IsinId;
		/// <summary>
		/// client_code - Торговый счет.
		/// </summary>
		public readonly PlazaColumn ClientCode;
		/// <summary>
		/// vm_intercl - Вар. маржа в клиринге.
		/// </summary>
		public readonly PlazaColumn VmIntercl;

		/// <summary>
		/// The futures and options interclearing tables share these three columns. The subclasses
		/// pass only their table name. The constructor is internal, so these sets are created only
		/// within this assembly.
		/// </summary>
		internal PlazaInterClearingInfoDerivativeColumns(string name)
			: base(name)
		{
			IsinId = new PlazaColumn(Name, "isin_id", typeof(int), true);
			ClientCode = new PlazaColumn(Name, "client_code", typeof(string), true);
			VmIntercl = new PlazaColumn(Name, "vm_intercl", typeof(decimal), true);
		}
	}

	/// <summary>
	/// Колонки таблицы fut_risk_repl.interclearing_info_derivatives.
	/// </summary>
	public class PlazaInterClearingInfoFutureColumns : PlazaInterClearingInfoDerivativeColumns
	{
		internal PlazaInterClearingInfoFutureColumns()
			: base("fut_risk_repl.interclearing_info_derivatives")
		{
		}
	}

	/// <summary>
	/// Колонки таблицы fut_risk_repl.interclearing_info_options.
	/// </summary>
	public class PlazaInterClearingInfoOptionColumns : PlazaInterClearingInfoDerivativeColumns
	{
		internal PlazaInterClearingInfoOptionColumns()
			: base("fut_risk_repl.interclearing_info_options")
		{
		}
	}
}
