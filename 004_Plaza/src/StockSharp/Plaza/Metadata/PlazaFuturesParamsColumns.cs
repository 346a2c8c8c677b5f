using System;

namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// Колонки таблицы fut_risk_repl.futures_params.
	/// </summary>
	public class PlazaFuturesParamsColumns : PlazaColumns
	{
		/// <summary>
		/// isin - Код ФИ.
		/// </summary>
		public readonly PlazaColumn Isin;

		/// <summary>
		/// isin_id - Внутренний код ФИ.
		/// </summary>
		public readonly PlazaColumn IsinId;

		/// <summary>
		/// code_vcb - Код ВЦБ.
		/// </summary>
		public readonly PlazaColumn CodeVcb;

		/// <summary>
		/// limit - Лимит ФИ (деленный на 2).
		/// </summary>
		public readonly PlazaColumn Limit;

		/// <summary>
		/// settl_price - Текущая расчетная цена.
		/// </summary>
		public readonly PlazaColumn SettlPrice;

		/// <summary>
		/// spread_aspect - Признак спред. контракта.
		/// </summary>
		public readonly PlazaColumn SpreadAspect;

		/// <summary>
		/// subrisk - Риск различий цен на срочном и спот-рынке.
		/// </summary>
		public readonly PlazaColumn Subrisk;

		/// <summary>
		/// step_price - Стоимость шага цены.
		/// </summary>
		public readonly PlazaColumn StepPrice;
		
		/// <summary>
		/// base_go - Базовый ГО
		/// </summary>
		public readonly PlazaColumn BaseGo;

		/// <summary>
		/// exp_date - Дата экспирации контракта.
		/// </summary>
		public readonly PlazaColumn ExpDate;

		/// <summary>
		/// spot_signs - Бит 6 (2^5): активность базового фьючерсного контракта для конкретного дня торгов.
		/// </summary>
		public readonly PlazaColumn SpotSigns;

		/// <summary>
		/// settl_price_real - Цена из поставочной таблицы для экспирированного сроч. контракта.
		/// </summary>
		public readonly PlazaColumn SettlPriceReal;

		/// <summary>
		/// minstep - Минимальная разница между ценами контрактов.
		/// </summary>
		public readonly PlazaColumn MinStep;

		/// <summary>
		/// The numeric columns mix types. limit, step_price and minstep are double, while
		/// settl_price, base_go and settl_price_real are decimal. Values from the two groups need
		/// an explicit conversion before they can be combined in C#.
		/// </summary>
		internal PlazaFuturesParamsColumns()
			: base("fut_risk_repl.futures_params")
		{
			Isin = new PlazaColumn(Name, "isin", typeof(string), true);
			IsinId = new PlazaColumn(Name, "isin_id", typeof(int), true);
			CodeVcb = new PlazaColumn(Name, "code_vcb", typeof(string), true);
			// Per its summary, limit already holds the instrument limit divided by 2. For a full
			// limit of 3000 the column reads 1500.
			Limit = new PlazaColumn(Name, "limit", typeof(double), true);
			SettlPrice = new PlazaColumn(Name, "settl_price", typeof(decimal), true);
			SpreadAspect = new PlazaColumn(Name, "spread_aspect", typeof(byte), true);
			Subrisk = new PlazaColumn(Name, "subrisk", typeof(byte), true);
			StepPrice = new PlazaColumn(Name, "step_price", typeof(double), true);
			BaseGo = new PlazaColumn(Name, "base_go", typeof(decimal), true);
			ExpDate = new PlazaColumn(Name, "exp_date", typeof(System.DateTime), true);
			// spot_signs is a byte of flags. Bit 6 (mask 0x20, 2^5) marks the base future as
			// active for the trading day, so a value of 0x21 has that bit set.
			SpotSigns = new PlazaColumn(Name, "spot_signs", typeof(byte), true);
			SettlPriceReal = new PlazaColumn(Name, "settl_price_real", typeof(decimal), true);
			MinStep = new PlazaColumn(Name, "minstep", typeof(double), true);
		}
	}
}
