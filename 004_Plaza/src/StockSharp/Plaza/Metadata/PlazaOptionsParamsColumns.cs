namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// <p>Таблица "Параметры опционного контракта" ("options_params" из схемы "Fut.ini").</p>
	/// </summary>
	public class PlazaOptionsParamsColumns : PlazaColumns
	{
		/// <summary>
		/// <p>Код инструмента.</p>
		/// <p>"ISIN".</p>
		/// </summary>
		public readonly PlazaColumn Isin;

		/// <summary>
		/// <p>Идентификатор инструмента.</p>
		/// <p>"ISINID".</p>
		/// </summary>
		public readonly PlazaColumn IsinId;

		/// <summary>
		/// <p>Идентификатор базового актива (контракта).</p>
		/// <p>"ISINBASE".</p>
		/// </summary>
		public readonly PlazaColumn IsinBase;

		/// <summary>
		/// <p>Цена страйк.</p>
		/// <p>"STRIKE".</p>
		/// </summary>
		public readonly PlazaColumn Strike;

		/// <summary>
		/// <p>Тип опциона: "C" или "P".</p>
		/// <p>"OPTTYPE".</p>
		/// </summary>
		public readonly PlazaColumn OptType;

		/// <summary>
		/// <p>Расчетная цена.</p>
		/// <p>"SETTLPRICE".</p>
		/// </summary>
		public readonly PlazaColumn SettlPrice;

		/// <summary>
		/// <p>Базовое ГО для пула продажи опциона.</p>
		/// <p>"BASEGOSELL".</p>
		/// </summary>
		public readonly PlazaColumn BaseGOSell;

		/// <summary>
		/// <p>Синтетическое базовое ГО в пуле опциона.</p>
		/// <p>"SYNTHBASEGO".</p>
		/// </summary>
		public readonly PlazaColumn SynthBaseGO;

		/// <summary>
		/// <p>Базовое ГО для пула покупки опциона.</p>
		/// <p>"BASEGOBUY".</p>
		/// </summary>
		public readonly PlazaColumn BaseGOBuy;

		/// <summary>
		/// A concrete table built directly on PlazaColumns. All columns are created with the flag
		/// set to true.
		/// </summary>
		internal PlazaOptionsParamsColumns() : base(@"options_params")
		{
			Isin = new PlazaColumn(GetTableName(), "ISIN", typeof(string), true);

			IsinId = new PlazaColumn(GetTableName(), "ISINID", typeof(Int32), true);

			IsinBase = new PlazaColumn(GetTableName(), "ISINBASE", typeof(string), true);

			Strike = new PlazaColumn(GetTableName(), "STRIKE", typeof(PlazaDecimal), true);

			// The option type is read as a single byte.
			OptType = new PlazaColumn(GetTableName(), "OPTTYPE", typeof(byte), true);

			SettlPrice = new PlazaColumn(GetTableName(), "SETTLPRICE", typeof(PlazaDecimal), true);

			// The three margin columns are read as PlazaDecimal2.
			BaseGOSell = new PlazaColumn(GetTableName(), "BASEGOSELL", typeof(PlazaDecimal2), true);

			SynthBaseGO = new PlazaColumn(GetTableName(), "SYNTHBASEGO", typeof(PlazaDecimal2), true);

			BaseGOBuy = new PlazaColumn(GetTableName(), "BASEGOBUY", typeof(PlazaDecimal2), true);

		}
	}
}
