namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// Колонки таблицы fut_repl.expiration_orders_options.
	/// </summary>
	public class PlazaExpirationOrdersOptionColumns : PlazaColumns
	{
		/// <summary>
		/// private_order_id - Код заявки.
		/// </summary>
		public readonly PlazaColumn OrderId;
		
		/// <summary>
		/// isin_id - Код контракта.
		/// </summary>
		public readonly PlazaColumn IsinId;
		
		/// <summary>
		/// client_code - Торговый счет.
		/// </summary>
		public readonly PlazaColumn ClientCode;
		
		/// <summary>
		/// orders_total - Количество в заявке.
		/// </summary>
		public readonly PlazaColumn Amount;

		/// <summary>
		/// sess_id - Внутренний код торгово-клиринговой сессии.
		/// </summary>
		public readonly PlazaColumn SessionId;

		/// <summary>
		/// day - Дата экспирации.
		/// </summary>
		public readonly PlazaColumn Date;

		/// <summary>
		/// orders_apply - Количество размещенной заявки.
		/// </summary>
		public readonly PlazaColumn AmountApply;

		/// <summary>
		/// private_order_id is read as long, unlike the int ids beside it. orders_total and
		/// orders_apply are int counts. Each readonly field is set once here, in an order that
		/// differs from the declarations.
		/// </summary>
		internal PlazaExpirationOrdersOptionColumns()
			: base("fut_repl.expiration_orders_options")
		{
			OrderId = new PlazaColumn(Name, "private_order_id", typeof(long), true);
			ClientCode = new PlazaColumn(Name, "client_code", typeof(string), true);
			IsinId = new PlazaColumn(Name, "isin_id", typeof(int), true);
			Amount = new PlazaColumn(Name, "orders_total", typeof(int), true);
			SessionId = new PlazaColumn(Name, "sess_id", typeof(int), true);
			Date = new PlazaColumn(Name, "day", typeof(System.DateTime), true);
			AmountApply = new PlazaColumn(Name, "orders_apply", typeof(int), true);
		}
	}
}
