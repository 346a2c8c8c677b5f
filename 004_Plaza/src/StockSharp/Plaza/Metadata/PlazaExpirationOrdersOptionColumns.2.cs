/*
 * Declares the columns of the PlazaTable.ExpirationOrders table. Each column is created
 * independently in the internal constructor from GetTableName(), a column name and a type. Because
 * of that, the order of assignment (ClientCode before IsinId) need not follow the order of the
 * field declarations.
 */
namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// Колонки для таблоицы об экспирации в опционах.
	/// </summary>
	public class PlazaExpirationOrdersOptionColumns : PlazaColumns
	{
		public readonly PlazaColumn OrderId;

		public readonly PlazaColumn IsinId;

		public readonly PlazaColumn ClientCode;

		public readonly PlazaColumn Amount;

		public readonly PlazaColumn SessionId;

		public readonly PlazaColumn Date;

		public readonly PlazaColumn AmountApply;

		internal PlazaExpirationOrdersOptionColumns()
			: base(PlazaTable.ExpirationOrders)
		{
			// OrderId is stored as long, while the other numeric columns in this table are int.
			OrderId = new PlazaColumn(this.GetTableName(), "order_id", typeof(long), true);
			ClientCode = new PlazaColumn(this.GetTableName(), "client_code", typeof(string), true);
			IsinId = new PlazaColumn(this.GetTableName(), "isin_id", typeof(int), true);
			Amount = new PlazaColumn(this.GetTableName(), "amount", typeof(int), true);
			SessionId = new PlazaColumn(this.GetTableName(), "sess_id", typeof(int), true);
			Date = new PlazaColumn(this.GetTableName(), "date", typeof(System.DateTime), true);
			// AmountApply is a separate int column, "amount_apply", kept apart from the "amount"
			// column read into Amount.
			AmountApply = new PlazaColumn(this.GetTableName(), "amount_apply", typeof(int), true);
		}
	}
}
