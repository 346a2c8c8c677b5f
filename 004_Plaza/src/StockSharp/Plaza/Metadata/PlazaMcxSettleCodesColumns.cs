namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// <p>Абстрактная таблица "Список кодов расчетов" ("settlecodes" из схемы "Mcx.ini").</p>
	/// </summary>
	public abstract class PlazaMcxSettleCodesColumns : PlazaColumns
	{
		/// <summary>
		/// <p>Код расчетов заключения сделки.</p>
		/// <p>"SETTLECODE".</p>
		/// </summary>
		public readonly PlazaColumn SettleCode;

		/// <summary>
		/// <p>Описание расчетов.</p>
		/// <p>"DESCRIPTION".</p>
		/// </summary>
		public readonly PlazaColumn Description;

		/// <summary>
		/// <p>Дата расчетов по сделке.</p>
		/// <p>"SETTLEDATE".</p>
		/// </summary>
		public readonly PlazaColumn SettleDate;

		/// <summary>
		/// <p>Дата расчетов по 2-й части сделки РЕПО.</p>
		/// <p>"SETTLEDATE2".</p>
		/// </summary>
		public readonly PlazaColumn SettleDate2;

		/// <summary>
		/// The concrete currency and spot subclasses supply the table name. Only this assembly can
		/// construct them.
		/// </summary>
		internal PlazaMcxSettleCodesColumns(string rs) 
			: base(rs)
		{
			SettleCode = new PlazaColumn(GetTableName(), "SETTLECODE", typeof(string), true);

			Description = new PlazaColumn(GetTableName(), "DESCRIPTION", typeof(string), true);

			SettleDate = new PlazaColumn(GetTableName(), "SETTLEDATE", typeof(DateTime), true);

			// Both settlement dates are created with the same flag value as the code and
			// description columns.
			SettleDate2 = new PlazaColumn(GetTableName(), "SETTLEDATE2", typeof(DateTime), true);

		}
	}
}
