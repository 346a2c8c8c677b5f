namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// <p>Абстрактная таблица "Время торгов" ("trade_time" из схемы "Mcx.ini").</p>
	/// </summary>
	public abstract class PlazaMcxTradeTimeColumns : PlazaColumns
	{
		/// <summary>
		/// <p>Время по расписанию.</p>
		/// <p>"TIME".</p>
		/// </summary>
		public readonly PlazaColumn Time;

		/// <summary>
		/// <p>Идентификатор инструмента.</p>
		/// <p>"INSTRID".</p>
		/// </summary>
		public readonly PlazaColumn InstrId;

		/// <summary>
		/// <p>Идентификатор режима торгов.</p>
		/// <p>"BOARDID".</p>
		/// </summary>
		public readonly PlazaColumn BoardId;

		/// <summary>
		/// <p>Тип события.</p>
		/// <p>"TYPE".</p>
		/// </summary>
		public readonly PlazaColumn Type;

		/// <summary>
		/// <p>Статус режима торгов.</p>
		/// <p>"STATUS".</p>
		/// </summary>
		public readonly PlazaColumn Status;

		/// <summary>
		/// <p>Код инструмента.</p>
		/// <p>"SECCODE".</p>
		/// </summary>
		public readonly PlazaColumn SecCode;

		/// <summary>
		/// <p>Идентификатор рынка.</p>
		/// <p>"MARKETID".</p>
		/// </summary>
		public readonly PlazaColumn MarketId;

		/// <summary>
		/// Every column of the schedule table is created with the flag set to true.
		/// </summary>
		internal PlazaMcxTradeTimeColumns(string rs) 
			: base(rs)
		{
			Time = new PlazaColumn(GetTableName(), "TIME", typeof(DateTime), true);

			InstrId = new PlazaColumn(GetTableName(), "INSTRID", typeof(string), true);

			BoardId = new PlazaColumn(GetTableName(), "BOARDID", typeof(string), true);

			Type = new PlazaColumn(GetTableName(), "TYPE", typeof(string), true);

			Status = new PlazaColumn(GetTableName(), "STATUS", typeof(string), true);

			// SecCode is read as string, since instrument codes may be alphabetic.
			SecCode = new PlazaColumn(GetTableName(), "SECCODE", typeof(string), true);

			MarketId = new PlazaColumn(GetTableName(), "MARKETID", typeof(string), true);

		}
	}
}
