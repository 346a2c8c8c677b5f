/*
 * Adds no columns of its own; every column comes from PlazaTradeDerivativeColumns for the table
 * name the caller passes.
 */
namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// Анонимные сделки.
	/// </summary>
	public class PlazaAnonymousDealColumns : PlazaTradeDerivativeColumns
	{
		internal PlazaAnonymousDealColumns(string tableName)
			: base(tableName)
		{
		}
	}
}
