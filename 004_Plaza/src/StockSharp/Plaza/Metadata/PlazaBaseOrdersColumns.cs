/*
 * Defines the ten required columns shared by the order-log tables and leaves the table name to
 * each subclass. The anonymous orders log adds the deal id and deal price columns for orders_log.
 * The multileg log adds nothing and differs only in its table name.
 */
namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// Общие колонки заявок.
	/// </summary>
	public abstract class PlazaBaseOrdersColumns : PlazaColumns
	{
		public readonly PlazaColumn IsinId;

		public readonly PlazaColumn SessionId;

		public readonly PlazaColumn OrderId;

		public readonly PlazaColumn Moment;

		public readonly PlazaColumn Status;

		public readonly PlazaColumn Action;

		public readonly PlazaColumn Direction;

		public readonly PlazaColumn Price;

		public readonly PlazaColumn AmountOperation;

		public readonly PlazaColumn AmountRest;

		internal PlazaBaseOrdersColumns(string tableName)
			: base(tableName)
		{
			IsinId = new PlazaColumn(GetTableName(), "ISIN_ID", typeof(int), true);
			SessionId = new PlazaColumn(GetTableName(), "SESS_ID", typeof(int), true);
			OrderId = new PlazaColumn(GetTableName(), "ID_ORD", typeof(long), true);
			Moment = new PlazaColumn(GetTableName(), "MOMENT", typeof(DateTime), true);
			Status = new PlazaColumn(GetTableName(), "STATUS", typeof(int), true);
			Action = new PlazaColumn(GetTableName(), "ACTION", typeof(int), true);
			Direction = new PlazaColumn(GetTableName(), "DIR", typeof(bool), true);
			Price = new PlazaColumn(GetTableName(), "PRICE", typeof(decimal), true);
			// Field names and column names differ: AmountOperation is the AMOUNT column and
			// AmountRest is AMOUNT_REST.
			AmountOperation = new PlazaColumn(GetTableName(), "AMOUNT", typeof(int), true);
			AmountRest = new PlazaColumn(GetTableName(), "AMOUNT_REST", typeof(int), true);
		}
	}

	/// <summary>
	/// Анонимный журнал заявок ("orders_log").
	/// </summary>
	public class PlazaAnonymousOrdersLogColumns : PlazaBaseOrdersColumns
	{
		public readonly PlazaColumn DealId;

		public readonly PlazaColumn DealPrice;

		internal PlazaAnonymousOrdersLogColumns()
			: base("orders_log")
		{
			// Only the single-instrument log gets deal columns.
			DealId = new PlazaColumn(GetTableName(), "ID_DEAL", typeof(long), true);
			DealPrice = new PlazaColumn(GetTableName(), "DEAL_PRICE", typeof(decimal), true);
		}
	}

	/// <summary>
	/// Анонимный журнал заявок по связкам ("multileg_orders_log").
	/// </summary>
	public class PlazaAnonymousMultiLegOrdersLogColumns : PlazaBaseOrdersColumns
	{
		/// <summary>
		/// Same columns as the base; only the table name differs.
		/// </summary>
		internal PlazaAnonymousMultiLegOrdersLogColumns()
			: base("multileg_orders_log")
		{
		}
	}
}
