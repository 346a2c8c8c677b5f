namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// Описание таблицы таблицы FORTS_SESSCONTENTS_REPL с типом инструмента Future.
	/// </summary>
	public class PlazaSessionContentsFutureColumns : PlazaSessionContentsDerivativeColumns
	{
		/// <summary>
		/// Признак "фьючерса на фьючерс".
		/// </summary>
		public readonly PlazaColumn InstTerm;
		/// <summary>
		/// Гарантийное обеспечение для позиции продавца.
		/// </summary>
		public readonly PlazaColumn BuyDeposit;
		/// <summary>
		/// Гарантийное обеспечение для позиции покупателя.
		/// </summary>
		public readonly PlazaColumn SellDeposit;
		/// <summary>
		/// Признак того, что инструмент является спредом.
		/// </summary>
		public readonly PlazaColumn IsSpread;
		/// <summary>
		/// Количество базового актива в контракте на бирже.
		/// </summary>
		public readonly PlazaColumn Coeff;
		/// <summary>
		/// Дата экспирации контракта.
		/// </summary>
		public readonly PlazaColumn DateExpiration;
		/// <summary>
		/// Признак того, что тикер определяет ГО в процентах.
		/// </summary>
		public readonly PlazaColumn IsPercent;
		/// <summary>
		/// Ставка для ГО в процентах.
		/// </summary>
		public readonly PlazaColumn PercentRate;
		/// <summary>
		/// Признак того, что тикер торгуется в вечернюю сессию.
		/// </summary>
		public readonly PlazaColumn IsTradeEvening;
		/// <summary>
		/// Тикер родительского инструмента.
		/// </summary>
		public readonly PlazaColumn Ticker;
		/// <summary>
		/// Состояние торгов инструментом, на котором базируется производный инструмент.
		/// </summary>
		public readonly PlazaColumn State;
		/// <summary>
		/// Информация по направлению цены спреда. FALSE - берется цены ног спреда, TRUE - берется обратная цена ног спреда. 
		/// </summary>
		public readonly PlazaColumn PriceDir;
		/// <summary>
		/// Тип спреда, определяющий детали интерпретации.
		/// </summary>
		public readonly PlazaColumn MultilegType;
		/// <summary>
		/// Количество ног спреда.
		/// </summary>
		public readonly PlazaColumn LegsQty;
		/// <summary>
		/// Стоимость минимального шага цены для расчетов с участниками за купленную (проданную) позицию.
		/// </summary>
		public readonly PlazaColumn StepPriceClr;
		/// <summary>
		/// Стоимость минимального шага цены для расчетов котировальной маржи.
		/// </summary>
		public readonly PlazaColumn StepPriceInterclr;
		/// <summary>
		/// Стоимость минимального шага цены для доходов/расходов по текущим изменениям.
		/// </summary>
		public readonly PlazaColumn StepPriceCurr;

		/// <summary>
		/// This passes the futures table name and its instrument class "F" to the shared base.
		/// </summary>
		internal PlazaSessionContentsFutureColumns()
			: base("FORTS_FUTCONTRACTS_REPL", "F")
		{
			// A plain Name would bind to the inherited instrument name column; the cast reaches
			// the table name instead.
			var tableName = ((PlazaColumns)this).Name;

			InstTerm = new PlazaColumn(tableName, "inst_term", typeof(int));
			// The deposits, coeff and percent_rate are declared as char text, not decimal. A
			// consumer has to parse them before doing arithmetic.
			BuyDeposit = new PlazaColumn(tableName, "buy_deposit", new PlazaStringType(20), true);
			SellDeposit = new PlazaColumn(tableName, "sell_deposit", new PlazaStringType(20), true);
			IsSpread = new PlazaColumn(tableName, "is_spread", typeof(bool));
			Coeff = new PlazaColumn(tableName, "coeff", new PlazaStringType(20));
			DateExpiration = new PlazaColumn(tableName, "d_exp", typeof(DateTime));
			IsPercent = new PlazaColumn(tableName, "is_percent", typeof(bool));
			PercentRate = new PlazaColumn(tableName, "percent_rate", new PlazaStringType(3));
			IsTradeEvening = new PlazaColumn(tableName, "is_trade_ev", typeof(bool));
			Ticker = new PlazaColumn(tableName, "ticker", typeof(int));
			State = new PlazaColumn(tableName, "state", typeof(int), true);
			PriceDir = new PlazaColumn(tableName, "price_dir", typeof(bool));
			MultilegType = new PlazaColumn(tableName, "multileg_type", typeof(int), true);
			LegsQty = new PlazaColumn(tableName, "legs_qty", typeof(int));
			// These three step prices are decimals, unlike the deposits, so they can be used in
			// arithmetic without parsing.
			StepPriceClr = new PlazaColumn(tableName, "step_price_cl", typeof(decimal));
			StepPriceInterclr = new PlazaColumn(tableName, "step_price_int_cl", typeof(decimal));
			StepPriceCurr = new PlazaColumn(tableName, "step_price_t_cl", typeof(decimal));
		}
	}
}
