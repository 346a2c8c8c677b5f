namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// <p>Абстрактная таблица "Список инструментов, разрешенных к обращению" ("securities" из схемы "Mcx.ini").</p>
	/// </summary>
	public abstract class PlazaMcxSecuritiesColumns : PlazaColumns
	{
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
		/// <p>Название инструмента.</p>
		/// <p>"SECNAME".</p>
		/// </summary>
		public readonly PlazaColumn SecName;

		/// <summary>
		/// <p>Информация "НЕ ТОРГОВАТЬ".</p>
		/// <p>"REMARKS".</p>
		/// </summary>
		public readonly PlazaColumn Remarks;

		/// <summary>
		/// <p>Краткое название инструмента.</p>
		/// <p>"SECSHORTNAME".</p>
		/// </summary>
		public readonly PlazaColumn ShortName;

		/// <summary>
		/// <p>Статус инструмента.</p>
		/// <p>"STATUS".</p>
		/// </summary>
		public readonly PlazaColumn Status;

		/// <summary>
		/// <p>Состояние торговли.</p>
		/// <p>"TRADINGSTATUS".</p>
		/// </summary>
		public readonly PlazaColumn TradingStatus;

		/// <summary>
		/// <p>Код рынка 1 уровня.</p>
		/// <p>"MARKETCODE".</p>
		/// </summary>
		public readonly PlazaColumn MarketCode;

		/// <summary>
		/// <p>Идентификатор инструмента.</p>
		/// <p>"INSTRID".</p>
		/// </summary>
		public readonly PlazaColumn InstrId;

		/// <summary>
		/// <p>Размер лота.</p>
		/// <p>"LOTSIZE".</p>
		/// </summary>
		public readonly PlazaColumn LotSize;

		/// <summary>
		/// <p>Минимальный шаг цены.</p>
		/// <p>"MINSTEP".</p>
		/// </summary>
		public readonly PlazaColumn MinStep;

		/// <summary>
		/// <p>Номинальная стоимость.</p>
		/// <p>"FACEVALUE".</p>
		/// </summary>
		public readonly PlazaColumn FaceValue;

		/// <summary>
		/// <p>Валюта номинальной стоимости / предыдущей цены.</p>
		/// <p>"FACEUNIT".</p>
		/// </summary>
		public readonly PlazaColumn FaceUnit;

		/// <summary>
		/// <p>Дата предыдущей котировки.</p>
		/// <p>"PREVDATE".</p>
		/// </summary>
		public readonly PlazaColumn PrevDate;

		/// <summary>
		/// <p>Цена предыдущей котировки.</p>
		/// <p>"PREVPRICE".</p>
		/// </summary>
		public readonly PlazaColumn PrevPrice;

		/// <summary>
		/// <p>Количество десятичных знаков.</p>
		/// <p>"DECIMALS".</p>
		/// </summary>
		public readonly PlazaColumn Decimals;

		/// <summary>
		/// <p>Доходность закрытия.</p>
		/// <p>"YIELD".</p>
		/// </summary>
		public readonly PlazaColumn Yield;

		/// <summary>
		/// <p>Накопленный купонный доход на дату предыдущей котировки.</p>
		/// <p>"ACCRUEDINT".</p>
		/// </summary>
		public readonly PlazaColumn AccruedInt;

		/// <summary>
		/// <p>Признак первичного размещения (первичного выпуска).</p>
		/// <p>"PRIMARYDIST".</p>
		/// </summary>
		public readonly PlazaColumn PrimaryDist;

		/// <summary>
		/// <p>Дата погашения ценной бумаги.</p>
		/// <p>"MATDATE".</p>
		/// </summary>
		public readonly PlazaColumn MatDate;

		/// <summary>
		/// <p>Текущий купонный доход.</p>
		/// <p>"COUPONVALUE".</p>
		/// </summary>
		public readonly PlazaColumn CouponValue;

		/// <summary>
		/// <p>Купонный период.</p>
		/// <p>"COUPONPERIOD".</p>
		/// </summary>
		public readonly PlazaColumn CouponPeriod;

		/// <summary>
		/// <p>Дата выплаты очередного купона.</p>
		/// <p>"NEXTCOUPON".</p>
		/// </summary>
		public readonly PlazaColumn NextCoupon;

		/// <summary>
		/// <p>Размер выпуска.</p>
		/// <p>"ISSUESIZE".</p>
		/// </summary>
		public readonly PlazaColumn IssueSize;

		/// <summary>
		/// <p>Средневзвешенная цена предыдущей торговой сессии.</p>
		/// <p>"PREVWAPRICE".</p>
		/// </summary>
		public readonly PlazaColumn PrevWaPrice;

		/// <summary>
		/// <p>Доходность по средневзвешенной цене предыдущей торговой сессии.</p>
		/// <p>"YIELDATPREVWAPRICE".</p>
		/// </summary>
		public readonly PlazaColumn YieldAtPrevWaPrice;

		/// <summary>
		/// <p>Котировка сделки РЕПО в контрольном диапазоне цен с корзиной.</p>
		/// <p>"Repo2Price".</p>
		/// </summary>
		public readonly PlazaColumn Repo2Price;

		/// <summary>
		/// <p>Идентификатор валюты.</p>
		/// <p>"CURRENCYID".</p>
		/// </summary>
		public readonly PlazaColumn CurrencyId;

		/// <summary>
		/// <p>Цена обратного выкупа (РЕПО).</p>
		/// <p>"BUYBACKPRICE".</p>
		/// </summary>
		public readonly PlazaColumn BuyBackPrice;

		/// <summary>
		/// <p>Дата обратного выкупа (РЕПО).</p>
		/// <p>"BUYBACKDATE".</p>
		/// </summary>
		public readonly PlazaColumn BuyBackDate;

		/// <summary>
		/// <p>Идентификатор агента.</p>
		/// <p>"AGENTID".</p>
		/// </summary>
		public readonly PlazaColumn AgentId;

		/// <summary>
		/// <p>Признак того, что котировка идет в % от последней цены закрытия.</p>
		/// <p>"QUOTEBASIS".</p>
		/// </summary>
		public readonly PlazaColumn QuoteBasis;

		/// <summary>
		/// <p>Международный код (ISIN).</p>
		/// <p>"ISIN".</p>
		/// </summary>
		public readonly PlazaColumn Isin;

		/// <summary>
		/// <p>Полное наименование эмитента.</p>
		/// <p>"LATNAME".</p>
		/// </summary>
		public readonly PlazaColumn LatName;

		/// <summary>
		/// <p>Номер государственной регистрации.</p>
		/// <p>"REGNUMBER".</p>
		/// </summary>
		public readonly PlazaColumn RegNumber;

		/// <summary>
		/// <p>Цена последней котировки, скорректированная на ден. выплаты и вып. других обязательств по ЦБ.</p>
		/// <p>"PREVLEGALCLOSEPRICE".</p>
		/// </summary>
		public readonly PlazaColumn PrevLegalClosePrice;

		/// <summary>
		/// <p>Признак допущения инструмента к торгам.</p>
		/// <p>"PREVADMITTEDQUOTE".</p>
		/// </summary>
		public readonly PlazaColumn PrevAdmittedQuote;

		/// <summary>
		/// <p>Категория (тип) ценной бумаги.</p>
		/// <p>"SECTYPE".</p>
		/// </summary>
		public readonly PlazaColumn SecType;

		/// <summary>
		/// Only code in this assembly can create an instance, because the constructor is internal.
		/// The rs argument goes to the base class, and GetTableName() below reads the table name
		/// from there.
		/// </summary>
		internal PlazaMcxSecuritiesColumns(string rs) 
			: base(rs)
		{
			// The base constructor has already run at this point, so every GetTableName() call
			// here returns the same name for all columns in this table.
			SecBoard = new PlazaColumn(GetTableName(), "SECBOARD", typeof(string), true);

			// Each column gets the table name, the exchange column name, the CLR type its value is
			// read as, and a flag. Changing the type changes how every reader of this column
			// converts the value.
			SecCode = new PlazaColumn(GetTableName(), "SECCODE", typeof(string), true);

			SecName = new PlazaColumn(GetTableName(), "SECNAME", typeof(string), true);

			Remarks = new PlazaColumn(GetTableName(), "REMARKS", typeof(PlazaBit), false);

			ShortName = new PlazaColumn(GetTableName(), "SECSHORTNAME", typeof(string), true);

			Status = new PlazaColumn(GetTableName(), "STATUS", typeof(string), true);

			TradingStatus = new PlazaColumn(GetTableName(), "TRADINGSTATUS", typeof(string), false);

			MarketCode = new PlazaColumn(GetTableName(), "MARKETCODE", typeof(string), false);

			InstrId = new PlazaColumn(GetTableName(), "INSTRID", typeof(string), false);

			LotSize = new PlazaColumn(GetTableName(), "LOTSIZE", typeof(Int32), true);

			MinStep = new PlazaColumn(GetTableName(), "MINSTEP", typeof(PlazaDouble), true);

			FaceValue = new PlazaColumn(GetTableName(), "FACEVALUE", typeof(PlazaDouble), false);

			FaceUnit = new PlazaColumn(GetTableName(), "FACEUNIT", typeof(string), false);

			PrevDate = new PlazaColumn(GetTableName(), "PREVDATE", typeof(DateTime), false);

			PrevPrice = new PlazaColumn(GetTableName(), "PREVPRICE", typeof(PlazaDouble), true);

			Decimals = new PlazaColumn(GetTableName(), "DECIMALS", typeof(Int32), true);

			Yield = new PlazaColumn(GetTableName(), "YIELD", typeof(PlazaDouble4), false);

			AccruedInt = new PlazaColumn(GetTableName(), "ACCRUEDINT", typeof(PlazaDouble), false);

			PrimaryDist = new PlazaColumn(GetTableName(), "PRIMARYDIST", typeof(string), false);

			// Dates in this table use DateTime. The other columns use the Plaza wrapper types,
			// such as PlazaDouble and PlazaDouble4.
			MatDate = new PlazaColumn(GetTableName(), "MATDATE", typeof(DateTime), true);

			CouponValue = new PlazaColumn(GetTableName(), "COUPONVALUE", typeof(PlazaDouble4), false);

			CouponPeriod = new PlazaColumn(GetTableName(), "COUPONPERIOD", typeof(Int32), false);

			NextCoupon = new PlazaColumn(GetTableName(), "NEXTCOUPON", typeof(DateTime), false);

			IssueSize = new PlazaColumn(GetTableName(), "ISSUESIZE", typeof(Int64), false);

			PrevWaPrice = new PlazaColumn(GetTableName(), "PREVWAPRICE", typeof(PlazaDouble), false);

			YieldAtPrevWaPrice = new PlazaColumn(GetTableName(), "YIELDATPREVWAPRICE", typeof(PlazaDouble4), false);

			// This exchange name is passed in mixed case, unlike its neighbours. Keep it exactly
			// as written.
			Repo2Price = new PlazaColumn(GetTableName(), "Repo2Price", typeof(PlazaDouble), false);

			CurrencyId = new PlazaColumn(GetTableName(), "CURRENCYID", typeof(string), false);

			BuyBackPrice = new PlazaColumn(GetTableName(), "BUYBACKPRICE", typeof(PlazaDouble), false);

			BuyBackDate = new PlazaColumn(GetTableName(), "BUYBACKDATE", typeof(DateTime), false);

			AgentId = new PlazaColumn(GetTableName(), "AGENTID", typeof(Decimal), false);

			QuoteBasis = new PlazaColumn(GetTableName(), "QUOTEBASIS", typeof(string), false);

			Isin = new PlazaColumn(GetTableName(), "ISIN", typeof(string), false);

			LatName = new PlazaColumn(GetTableName(), "LATNAME", typeof(string), false);

			RegNumber = new PlazaColumn(GetTableName(), "REGNUMBER", typeof(string), false);

			PrevLegalClosePrice = new PlazaColumn(GetTableName(), "PREVLEGALCLOSEPRICE", typeof(PlazaDouble), false);

			PrevAdmittedQuote = new PlazaColumn(GetTableName(), "PREVADMITTEDQUOTE", typeof(PlazaDouble), false);

			// All fields are readonly, so the full set of columns is fixed once this constructor
			// finishes.
			SecType = new PlazaColumn(GetTableName(), "SECTYPE", typeof(string), false);

		}
	}
}
