namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// <p>Абстрактная таблица "Типы событий режимов торгов" ("trdtimetypes" из схемы "Mcx.ini").</p>
	/// </summary>
	public abstract class PlazaMcxTrdTimeTypesColumns : PlazaColumns
	{
		/// <summary>
		/// <p>Тип события.</p>
		/// <p>"TYPE".</p>
		/// </summary>
		public readonly PlazaColumn Type;

		/// <summary>
		/// <p>Описание события.</p>
		/// <p>"DESCRIPTION".</p>
		/// </summary>
		public readonly PlazaColumn Description;

		/// <summary>
		/// Holds the event type codes. The TYPE column of the trading schedule table uses the same
		/// string type.
		/// </summary>
		internal PlazaMcxTrdTimeTypesColumns(string rs) 
			: base(rs)
		{
			Type = new PlazaColumn(GetTableName(), "TYPE", typeof(string), true);

			Description = new PlazaColumn(GetTableName(), "DESCRIPTION", typeof(string), true);

		}
	}
}
