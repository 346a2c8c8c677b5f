namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// <p>Таблица "Список инструментов, разрешенных к обращению" ("securities" из схемы "Mcx.ini").</p>
	/// </summary>
	public class PlazaMcxSecuritiesSpotColumns : PlazaMcxSecuritiesColumns
	{
		/// <summary>
		/// <p>Дата начала торгов активированных бумаг.</p>
		/// <p>"ACTIVATIONDATE".</p>
		/// </summary>
		public readonly PlazaColumn ActivationDate;

		/// <summary>
		/// <p>Лот до введенного изменения.</p>
		/// <p>"PREVLOTSIZE".</p>
		/// </summary>
		public readonly PlazaColumn PrevLotSize;

		/// <summary>
		/// <p>Дата введения изменения лота.</p>
		/// <p>"LOTSIZECHANGEDATE".</p>
		/// </summary>
		public readonly PlazaColumn LotSizeChangeDate;

		/// <summary>
		/// Shares the "securities" table name with the currency variant and adds three columns that
		/// only the spot variant has.
		/// </summary>
		internal PlazaMcxSecuritiesSpotColumns() : base(@"securities")
		{
			ActivationDate = new PlazaColumn(GetTableName(), "ACTIVATIONDATE", typeof(DateTime), false);

			// Stored as Int32 like LotSize, so the old and new lot sizes can be compared directly.
			PrevLotSize = new PlazaColumn(GetTableName(), "PREVLOTSIZE", typeof(Int32), false);

			LotSizeChangeDate = new PlazaColumn(GetTableName(), "LOTSIZECHANGEDATE", typeof(DateTime), false);

		}
	}
}
