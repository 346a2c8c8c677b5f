namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// <p>Абстрактная таблица "Системное время" ("te_systime" из схемы "Mcx.ini").</p>
	/// </summary>
	public abstract class PlazaMcxTeSysTimeColumns : PlazaColumns
	{
		/// <summary>
		/// <p>Текущее системное время.</p>
		/// <p>"TIME".</p>
		/// </summary>
		public readonly PlazaColumn Time;

		/// <summary>
		/// <p>Текущая торговая дата.</p>
		/// <p>"DATE".</p>
		/// </summary>
		public readonly PlazaColumn Date;

		/// <summary>
		/// <p>Дата для проведения расчетов по сделкам, заключенным на текущем сеансе.</p>
		/// <p>"RATEDATE".</p>
		/// </summary>
		public readonly PlazaColumn RateDate;

		/// <summary>
		/// <p>Следующая торговая дата.</p>
		/// <p>"TOMORROWDATE".</p>
		/// </summary>
		public readonly PlazaColumn TomorrowDate;

		/// <summary>
		/// All four columns are created with the same flag value and read as DateTime.
		/// </summary>
		internal PlazaMcxTeSysTimeColumns(string rs) 
			: base(rs)
		{
			Time = new PlazaColumn(GetTableName(), "TIME", typeof(DateTime), true);

			Date = new PlazaColumn(GetTableName(), "DATE", typeof(DateTime), true);

			RateDate = new PlazaColumn(GetTableName(), "RATEDATE", typeof(DateTime), true);

			// TomorrowDate is read with the same DateTime type as Date, so the two can be compared
			// directly.
			TomorrowDate = new PlazaColumn(GetTableName(), "TOMORROWDATE", typeof(DateTime), true);

		}
	}
}
