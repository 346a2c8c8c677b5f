namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// Описание таблицы FORTS_SESSCONTENTS_REPL.
	/// </summary>
	public abstract class PlazaSessionContentsDerivativeColumns : PlazaColumns
	{
		/// <summary>
		/// Идентификатор строки в таблице SESSION. Связь с таблицей SESSION.SESS_ID.
		/// </summary>
		public readonly PlazaColumn SessionId;
		/// <summary>
		/// Идентификатор инструмента.
		/// </summary>
		public readonly PlazaColumn IsinId;
		/// <summary>
		/// Короткое обозначение инструмента.
		/// </summary>
		public readonly PlazaColumn ShortIsin;
		/// <summary>
		/// Полное название инструмента.
		/// </summary>
		public readonly PlazaColumn Isin;
		/// <summary>
		/// Наименование инструмента.
		/// </summary>
		public readonly PlazaColumn Name;
		/// <summary>
		/// Код торгового инструмента в торговой системе ФОРТС.
		/// </summary>
		public readonly PlazaColumn CodeVcb;
		/// <summary>
		/// Признак "лимитного" инструмента.
		/// </summary>
		public readonly PlazaColumn IsLimited;
		/// <summary>
		/// Верхнее предельное значение цены. Цена, по которой можно выставлять только заявки на продажу.
		/// </summary>
		public readonly PlazaColumn LimitUp;
		/// <summary>
		/// Цена, по которой можно выставлять только заявки на покупку.
		/// </summary>
		public readonly PlazaColumn LimitDown;
		/// <summary>
		/// Последняя цена, по которой была совершена сделка с данным инструментом.
		/// </summary>
		public readonly PlazaColumn OldKotir;
		/// <summary>
		/// Количество десятичных знаков в цене контракта после запятой.
		/// </summary>
		public readonly PlazaColumn RoundTo;
		/// <summary>
		/// Минимальный шаг цены для инструмента.
		/// </summary>
		public readonly PlazaColumn MinStep;
		/// <summary>
		/// Размер лота для данного инструмента (выраженный в количестве базового актива).
		/// </summary>
		public readonly PlazaColumn LotVolume;
		/// <summary>
		/// Стоимость шага цены.
		/// </summary>
		public readonly PlazaColumn StepPrice;
		/// <summary>
		/// Признаки позиции инструмента.
		/// </summary>
		public readonly PlazaColumn Signs;
		/// <summary>
		/// Дата начала торгов инструментом.
		/// </summary>
		public readonly PlazaColumn DateStart;
		/// <summary>
		/// Дата окончания торгов инструментом.
		/// </summary>
		public readonly PlazaColumn DateEnd;
		/// <summary>
		/// Последняя котировка для расчета вариационной маржи.
		/// </summary>
		public readonly PlazaColumn LastClearingQuote;
		/// <summary>
		/// Признак опциона, по которому есть ценные бумаги в поставке.
		/// </summary>
		public readonly PlazaColumn ExchangePay;

		/// <summary>
		/// This is the shared base for FORTS_FUTCONTRACTS_REPL and FORTS_OPTCONTRACT_REPL; name is
		/// the table name, and instClass the instrument class ("F" or "O"), which no column reads.
		/// </summary>
		internal PlazaSessionContentsDerivativeColumns(string name, string instClass)
			: base(name)
		{
			// This class declares its own public field Name for the instrument name column, which
			// hides the inherited table name. base.Name is needed here, because the field is still
			// null at this point and would stamp every column with null.
			var tableName = base.Name;

			SessionId = new PlazaColumn(tableName, "sess_id", typeof(int), true);
			IsinId = new PlazaColumn(tableName, "isin_id", typeof(int), true);
			// The text columns are fixed-width char types, so short_isin, isin and code_vcb hold
			// at most 25 characters and name holds at most 100.
			ShortIsin = new PlazaColumn(tableName, "short_isin", new PlazaStringType(25), true);
			Isin = new PlazaColumn(tableName, "isin", new PlazaStringType(25), true);
			// This Name is the column field that hides the table name, not the table name itself.
			Name = new PlazaColumn(tableName, "name", new PlazaStringType(100), true);
			CodeVcb = new PlazaColumn(tableName, "code_vcb", new PlazaStringType(25), true);

			IsLimited = new PlazaColumn(tableName, "is_limited", typeof(bool), true);
			LimitUp = new PlazaColumn(tableName, "limit_up", typeof(decimal), true);
			LimitDown = new PlazaColumn(tableName, "limit_down", typeof(decimal), true);
			OldKotir = new PlazaColumn(tableName, "old_kotir", typeof(decimal), true);
			RoundTo = new PlazaColumn(tableName, "roundto", typeof(int), true);
			MinStep = new PlazaColumn(tableName, "d_min_step", typeof(decimal), true);
			LotVolume = new PlazaColumn(tableName, "lot_volume", typeof(int), true);
			StepPrice = new PlazaColumn(tableName, "step_price", typeof(decimal), true);
			DateEnd = new PlazaColumn(tableName, "d_end", typeof(DateTime), true);
			LastClearingQuote = new PlazaColumn(tableName, "last_cl_quote", typeof(decimal), true);
			Signs = new PlazaColumn(tableName, "signs", typeof(int), true);
			DateStart = new PlazaColumn(tableName, "d_start", typeof(DateTime), true);
			// exchange_pay is a flag, like signs; "F" or "O" is no column type.
			ExchangePay = new PlazaColumn(tableName, "exchange_pay", typeof(int), true);
		}
	}
}
