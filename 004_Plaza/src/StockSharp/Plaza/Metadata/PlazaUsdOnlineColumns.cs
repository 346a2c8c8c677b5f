namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// Колонки таблицы в реплике фьючерсной секции FORTS_USD0_REPL, содержащей информацию о текущем значении курса доллара.
	/// </summary>
	public class PlazaUsdOnlineColumns : PlazaColumns
	{
		/// <summary>
		/// Идентификатор записи.
		/// </summary>
		public readonly PlazaColumn Id;

		/// <summary>
		/// Текущий курс доллара (основной).
		/// </summary>
		public readonly PlazaColumn Rate;

		/// <summary>
		/// Текущее время на сервере.
		/// </summary>
		public readonly PlazaColumn Moment;

		/// <summary>
		/// The rate is declared as Double, not as a decimal string type, so callers read it through
		/// Get&lt;double&gt;, which falls back to a generic conversion.
		/// </summary>
		internal PlazaUsdOnlineColumns()
			: base("FORTS_USD0_REPL")
		{
			Id		= new PlazaColumn(GetTableName(), "ID_EXT",				typeof(Int64),			true);
			Rate	= new PlazaColumn(GetTableName(), "RATE",					typeof(Double),			true);
			Moment	= new PlazaColumn(GetTableName(), "MOMENT",				typeof(DateTime),		true);
		}
	}
}
