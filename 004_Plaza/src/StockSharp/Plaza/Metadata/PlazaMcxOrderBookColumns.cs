/*
 * Declares five required columns of the orderbook table in an abstract base. The spot and currency
 * subclasses pass the same table name and add nothing. They differ only in type and in the stream
 * PlazaTableRegistry registers them on.
 */
namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// Стакан ММВБ ("orderbook").
	/// </summary>
	public abstract class PlazaMcxOrderBookColumns : PlazaColumns
	{
		public readonly PlazaColumn SecCode;

		public readonly PlazaColumn SecBoard;

		public readonly PlazaColumn BuySell;

		public readonly PlazaColumn Price;

		public readonly PlazaColumn Quantity;

		internal PlazaMcxOrderBookColumns(string tableName)
			: base(tableName)
		{
			SecCode = new PlazaColumn(GetTableName(), "SECCODE", typeof(string), true);
			SecBoard = new PlazaColumn(GetTableName(), "SECBOARD", typeof(string), true);
			// The side is read here as a string, while the derivatives aggregation table reads its
			// DIR column as bool.
			BuySell = new PlazaColumn(GetTableName(), "BUYSELL", typeof(string), true);
			Price = new PlazaColumn(GetTableName(), "PRICE", typeof(decimal), true);
			Quantity = new PlazaColumn(GetTableName(), "QUANTITY", typeof(long), true);
		}
	}

	/// <summary>
	/// Стакан фондового рынка ММВБ.
	/// </summary>
	public class PlazaMcxOrderBookSpotColumns : PlazaMcxOrderBookColumns
	{
		internal PlazaMcxOrderBookSpotColumns()
			: base("orderbook")
		{
		}
	}

	/// <summary>
	/// Стакан валютного рынка ММВБ.
	/// </summary>
	public class PlazaMcxOrderBookCurrencyColumns : PlazaMcxOrderBookColumns
	{
		internal PlazaMcxOrderBookCurrencyColumns()
			: base("orderbook")
		{
		}
	}
}
