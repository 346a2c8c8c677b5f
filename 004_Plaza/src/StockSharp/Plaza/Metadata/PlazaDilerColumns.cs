namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// Дилер.
	/// </summary>
	public class PlazaDilerColumns : PlazaColumns
	{
		/// <summary>
		/// client_code - Торговый код дилера.
		/// </summary>
		public readonly PlazaColumn ClientCode;
		
		/// <summary>
		/// client_codeS - Наименование дилера.
		/// </summary>
		public readonly PlazaColumn Name;
		
		/// <summary>
		/// rts_code - Код в РТС.
		/// </summary>
		public readonly PlazaColumn RtsCode;
		
		/// <summary>
		/// trans_code_id - ID торгового места дилера.
		/// </summary>
		public readonly PlazaColumn TransferCode;
		
		/// <summary>
		/// status - Состояние.
		/// </summary>
		public readonly PlazaColumn Status;

		/// <summary>
		/// The Name field holds the client_codeS column and hides the inherited table name. Every
		/// column is therefore built with base.Name, which is common_repl.dilers. Plain Name would
		/// mean the field, which is still null until its own assignment.
		/// </summary>
		internal PlazaDilerColumns()
			: base("common_repl.dilers")
		{
			ClientCode = new PlazaColumn(base.Name, "client_code", typeof(string), true);
			Name = new PlazaColumn(base.Name, "client_codeS", typeof(string), true);
			RtsCode = new PlazaColumn(base.Name, "rts_code", typeof(string), true);
			TransferCode = new PlazaColumn(base.Name, "trans_code_id", typeof(string), true);
			Status = new PlazaColumn(base.Name, "status", typeof(int), true);
		}
	}
}
