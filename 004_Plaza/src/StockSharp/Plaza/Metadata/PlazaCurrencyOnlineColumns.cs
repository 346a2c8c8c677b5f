namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// Колонки таблицы fx_repl.currency_online.
	/// </summary>
	public class PlazaCurrencyOnlineColumns : PlazaColumns
	{
		/// <summary>
		/// rate - ID курса.
		/// </summary>
		public readonly PlazaColumn RateId;

		/// <summary>
		/// val - Значение курса.
		/// </summary>
		public readonly PlazaColumn Value;

		/// <summary>
		/// moment - Момент времени.
		/// </summary>
		public readonly PlazaColumn Moment;

		/// <summary>
		/// The table is described by just these three columns: rate id, value and moment. All three
		/// pass true.
		/// </summary>
		internal PlazaCurrencyOnlineColumns()
			: base("fx_repl.currency_online")
		{
			RateId = new PlazaColumn(Name, "rate", typeof(int), true);
			Value = new PlazaColumn(Name, "val", typeof(decimal), true);
			Moment = new PlazaColumn(Name, "moment", typeof(System.DateTime), true);
		}
	}
}
