/*
 * Declares the five required columns of the orders_aggr table. Each column gets this set's table
 * name, so its id is the table name, a dot and the column name.
 */
namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// Агрегированный стакан ("orders_aggr").
	/// </summary>
	public class PlazaAggregationColumns : PlazaColumns
	{
		public readonly PlazaColumn IsinId;

		public readonly PlazaColumn Price;

		public readonly PlazaColumn Volume;

		public readonly PlazaColumn Direction;

		public readonly PlazaColumn Moment;

		internal PlazaAggregationColumns()
			: base("orders_aggr")
		{
			IsinId = new PlazaColumn(GetTableName(), "ISIN_ID", typeof(int), true);
			Price = new PlazaColumn(GetTableName(), "PRICE", typeof(decimal), true);
			Volume = new PlazaColumn(GetTableName(), "VOLUME", typeof(long), true);
			// The side column DIR is typed here as bool.
			Direction = new PlazaColumn(GetTableName(), "DIR", typeof(bool), true);
			Moment = new PlazaColumn(GetTableName(), "MOMENT", typeof(DateTime), true);
		}
	}
}
