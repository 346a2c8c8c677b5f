namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// <p>Абстрактная таблица "Сделки" ("trades" из схемы "Mcx.ini").</p>
	/// </summary>
	public abstract class PlazaMcxTradesColumns : PlazaColumns
	{
		/// <summary>
		/// <p>Номер (идентификатор) сделки.</p>
		/// <p>"TRADEID".</p>
		/// </summary>
		public readonly PlazaColumn TradeId;

		/// <summary>
		/// <p>Время заключения сделки.</p>
		/// <p>"TRADETIME".</p>
		/// </summary>
		public readonly PlazaColumn TradeTime;

		/// <summary>
		/// <p>Секция инструмента.</p>
		/// <p>"SECBOARD".</p>
		/// </summary>
		public readonly PlazaColumn SecBoard;

		/// <summary>
		/// <p>Код инструмента.</p>
		/// <p>"SECCODE".</p>
		/// </summary>
		public readonly PlazaColumn SecCode;

		/// <summary>
		/// <p>Цена сделки.</p>
		/// <p>"PRICE".</p>
		/// </summary>
		public readonly PlazaColumn Price;

		/// <summary>
		/// <p>Количество.</p>
		/// <p>"QUANTITY".</p>
		/// </summary>
		public readonly PlazaColumn Quantity;

		/// <summary>
		/// <p>Доходность закрытия.</p>
		/// <p>"YIELD".</p>
		/// </summary>
		public readonly PlazaColumn Yield;

		/// <summary>
		/// <p>Срок.</p>
		/// <p>"PERIOD".</p>
		/// </summary>
		public readonly PlazaColumn Period;

		/// <summary>
		/// <p>Код расчетов заключения сделки.</p>
		/// <p>"SETTLECODE".</p>
		/// </summary>
		public readonly PlazaColumn SettleCode;

		/// <summary>
		/// <p>Микросекунды.</p>
		/// <p>"MICROSECONDS".</p>
		/// </summary>
		public readonly PlazaColumn Microseconds;

		/// <summary>
		/// <p>Направление стороны (покупка / продажа).</p>
		/// <p>"BUYSELL".</p>
		/// </summary>
		public readonly PlazaColumn BuySell;

		/// <summary>
		/// The common trade columns live here. The currency and spot subclasses add their own
		/// columns after this constructor has run.
		/// </summary>
		internal PlazaMcxTradesColumns(string rs) 
			: base(rs)
		{
			// TradeId and Quantity are read as Int64.
			TradeId = new PlazaColumn(GetTableName(), "TRADEID", typeof(Int64), true);

			TradeTime = new PlazaColumn(GetTableName(), "TRADETIME", typeof(DateTime), true);

			SecBoard = new PlazaColumn(GetTableName(), "SECBOARD", typeof(string), true);

			SecCode = new PlazaColumn(GetTableName(), "SECCODE", typeof(string), true);

			Price = new PlazaColumn(GetTableName(), "PRICE", typeof(PlazaDouble), true);

			Quantity = new PlazaColumn(GetTableName(), "QUANTITY", typeof(Int64), true);

			// Yield, Period and SettleCode are created with the false flag. Every column above
			// them uses true.
			Yield = new PlazaColumn(GetTableName(), "YIELD", typeof(PlazaDouble4), false);

			Period = new PlazaColumn(GetTableName(), "PERIOD", typeof(string), false);

			// SettleCode uses the same type as the column of the same name in the settlement codes
			// table, so the two can be matched directly.
			SettleCode = new PlazaColumn(GetTableName(), "SETTLECODE", typeof(string), false);

			Microseconds = new PlazaColumn(GetTableName(), "MICROSECONDS", typeof(Int32), true);

			BuySell = new PlazaColumn(GetTableName(), "BUYSELL", typeof(string), true);

		}
	}
}
