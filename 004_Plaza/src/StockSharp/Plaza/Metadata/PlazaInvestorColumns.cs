namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// Колонки таблицы common_repl.investors.
	/// </summary>
	public class PlazaInvestorColumns : PlazaColumns
	{
		/// <summary>
		/// client_code - Торговый код участника.
		/// </summary>
		public readonly PlazaColumn ClientCode;
		
		/// <summary>
		/// client_codeS - Наименование дилера.
		/// </summary>
		public readonly PlazaColumn Name;
		
		/// <summary>
		/// status - Состояние.
		/// </summary>
		public readonly PlazaColumn Status;

		internal PlazaInvestorColumns()
			: base("common_repl.investors")
		{
			// Name is the client_codeS field and hides the inherited table name, so base.Name is
			// passed to every column.
			ClientCode = new PlazaColumn(base.Name, "client_code", typeof(string), true);
			Name = new PlazaColumn(base.Name, "client_codeS", typeof(string), true);
			Status = new PlazaColumn(base.Name, "status", typeof(int), true);
		}
	}
}
