/*
 * Declares the columns of the PlazaTable.Diler table. Each one is created in the internal
 * constructor from the table name given by GetTableName(), a column name and a type.
 */
namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// Колонки участников торгов. Таблица "dilers".
	/// </summary>
	public class PlazaDilerColumns : PlazaColumns
	{
		public readonly PlazaColumn ClientCode;

		public readonly PlazaColumn Name;

		/// <summary>
		/// RtsCode maps to the "short_name" column.
		/// </summary>
		public readonly PlazaColumn RtsCode;

		public readonly PlazaColumn TransferCode;

		public readonly PlazaColumn Status;

		internal PlazaDilerColumns()
			: base(PlazaTable.Diler)
		{
			ClientCode = new PlazaColumn(this.GetTableName(), "client_code", typeof(string), true);
			Name = new PlazaColumn(this.GetTableName(), "name", PlazaStringTypes.Full, true);
			RtsCode = new PlazaColumn(this.GetTableName(), "short_name", PlazaStringTypes.Short, true);
			// TransferCode is declared with PlazaDecimalTypes.Decimal20_6, so it is treated as a
			// decimal and not as a string code.
			TransferCode = new PlazaColumn(this.GetTableName(), "transfer_in_code", PlazaDecimalTypes.Decimal20_6, true);
			Status = new PlazaColumn(this.GetTableName(), "status", typeof(int), true);
		}
	}
}
