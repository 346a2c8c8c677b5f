using System;

namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// Колонки таблицы fut_risk_repl.mm.
	/// </summary>
	public abstract class PlazaMarketMakingDerivativeColumns : PlazaColumns
	{
		/// <summary>
		/// isin_id - Внутренний код ФИ.
		/// </summary>
		public readonly PlazaColumn IsinId;

		/// <summary>
		/// sess_id - Внутренний код текущей сессии.
		/// </summary>
		public readonly PlazaColumn SessionId;

		/// <summary>
		/// spread - Спред.
		/// </summary>
		public readonly PlazaColumn Spread;

		/// <summary>
		/// bid - Цена.
		/// </summary>
		public readonly PlazaColumn PriceEdgeSell;

		/// <summary>
		/// bid_qty - Объём заявки на продажу в лотах.
		/// </summary>
		public readonly PlazaColumn AmountSells;

		/// <summary>
		/// ask - Цена.
		/// </summary>
		public readonly PlazaColumn PriceEdgeBuy;

		/// <summary>
		/// ask_qty - Объём заявки на покупку в лотах.
		/// </summary>
		public readonly PlazaColumn AmountBuys;

		/// <summary>
		/// maxspread - Спред.
		/// </summary>
		public readonly PlazaColumn MarketMakingSpread;

		/// <summary>
		/// qty - Объём заявки в лотах.
		/// </summary>
		public readonly PlazaColumn MarketMakingAmount;

		/// <summary>
		/// maxqty_sign - Признак по спреду.
		/// </summary>
		public readonly PlazaColumn SpreadSign;

		/// <summary>
		/// qty_sign - Признак по объёму заявки.
		/// </summary>
		public readonly PlazaColumn AmountSign;

		/// <summary>
		/// pertime - Процент времени от общей продолжительности торговой сессии, в течение которого участник должен поддерживать цифры спреда и объёма заявки.
		/// </summary>
		public readonly PlazaColumn PercentTime;

		/// <summary>
		/// ts_from - Начало периода.
		/// </summary>
		public readonly PlazaColumn PeriodStart;

		/// <summary>
		/// ts_to - Конец периода.
		/// </summary>
		public readonly PlazaColumn PeriodEnd;

		/// <summary>
		/// client_code - Торговый счет.
		/// </summary>
		public readonly PlazaColumn ClientCode;

		/// <summary>
		/// is_defult - Активность договора.
		/// </summary>
		public readonly PlazaColumn ActiveSign;

		/// <summary>
		/// id_agr - Код договора.
		/// </summary>
		public readonly PlazaColumn AgmtId;

		/// <summary>
		/// fillmin_perc - Минимальная доля исполнения заявки для соответствия требованиям к исполнению в случае частичного исполнения.
		/// </summary>
		public readonly PlazaColumn FillMin;

		/// <summary>
		/// execpart_rule - Минимальная доля исполненной заявки в случае неполного исполнения для соответствия требованиям к объёму заявки.
		/// </summary>
		public readonly PlazaColumn FillPartial;

		/// <summary>
		/// execfull_rule - Минимальная доля исполненной заявки в случае полного исполнения для соответствия требованиям к объёму заявки.
		/// </summary>
		public readonly PlazaColumn FillTotal;

		/// <summary>
		/// fillmin_perc_sign - Признак по минимальной доли исполнения.
		/// </summary>
		public readonly PlazaColumn IsFillMin;

		/// <summary>
		/// execpart_rule_sign - Признак по неполной доли исполнения.
		/// </summary>
		public readonly PlazaColumn IsFillPartial;

		/// <summary>
		/// execfull_rule_sign - Признак по полной доли исполнения.
		/// </summary>
		public readonly PlazaColumn IsFillTotal;

		/// <summary>
		/// Built only with the table names its subclasses pass: fut_risk_repl.mm_deriv and
		/// fut_risk_repl.mm_option. Only the option table adds a column.
		/// </summary>
		internal PlazaMarketMakingDerivativeColumns(string name)
			: base(name)
		{
			IsinId = new PlazaColumn(Name, "isin_id", typeof(int), true);
			SessionId = new PlazaColumn(Name, "sess_id", typeof(int), true);
			Spread = new PlazaColumn(Name, "spread", typeof(decimal), true);
			// bid and bid_qty fill PriceEdgeSell and AmountSells, and ask and ask_qty fill
			// PriceEdgeBuy and AmountBuys. The summaries describe bid_qty as sell volume and
			// ask_qty as buy volume.
			PriceEdgeSell = new PlazaColumn(Name, "bid", typeof(decimal), true);
			AmountSells = new PlazaColumn(Name, "bid_qty", typeof(int), true);
			PriceEdgeBuy = new PlazaColumn(Name, "ask", typeof(decimal), true);
			AmountBuys = new PlazaColumn(Name, "ask_qty", typeof(int), true);
			MarketMakingSpread = new PlazaColumn(Name, "maxspread", typeof(decimal), true);
			MarketMakingAmount = new PlazaColumn(Name, "qty", typeof(int), true);
			// Both sign columns are typed as the MarketMakingSignModes enum rather than int.
			SpreadSign = new PlazaColumn(Name, "maxqty_sign", typeof(MarketMakingSignModes), true);
			AmountSign = new PlazaColumn(Name, "qty_sign", typeof(MarketMakingSignModes), true);
			// pertime is the percentage of session time during which spread and volume must be
			// held. For a 300-minute session, a value of 80 means 240 minutes.
			PercentTime = new PlazaColumn(Name, "pertime", typeof(decimal), true);
			PeriodStart = new PlazaColumn(Name, "ts_from", typeof(DateTime), true);
			PeriodEnd = new PlazaColumn(Name, "ts_to", typeof(DateTime), true);
			ClientCode = new PlazaColumn(Name, "client_code", typeof(string), true);
			// is_defult is read as int, not bool, so its values are not limited to two states.
			ActiveSign = new PlazaColumn(Name, "is_defult", typeof(int), true);
			AgmtId = new PlazaColumn(Name, "id_agr", typeof(int), true);
			// fillmin_perc, execpart_rule and execfull_rule are decimal shares. Their three sign
			// columns below are bools.
			FillMin = new PlazaColumn(Name, "fillmin_perc", typeof(decimal), true);
			FillPartial = new PlazaColumn(Name, "execpart_rule", typeof(decimal), true);
			FillTotal = new PlazaColumn(Name, "execfull_rule", typeof(decimal), true);
			IsFillMin = new PlazaColumn(Name, "fillmin_perc_sign", typeof(bool), true);
			IsFillPartial = new PlazaColumn(Name, "execpart_rule_sign", typeof(bool), true);
			IsFillTotal = new PlazaColumn(Name, "execfull_rule_sign", typeof(bool), true);
		}
	}

	/// <summary>
	/// Колонки таблицы fut_risk_repl.mm_deriv.
	/// </summary>
	public class PlazaMarketMakingFutureColumns : PlazaMarketMakingDerivativeColumns
	{
		internal PlazaMarketMakingFutureColumns()
			: base("fut_risk_repl.mm_deriv")
		{
		}
	}

	/// <summary>
	/// Колонки таблицы fut_risk_repl.mm_option.
	/// </summary>
	public class PlazaMarketMakingOptionColumns : PlazaMarketMakingDerivativeColumns
	{
		/// <summary>
		/// cstrike_offs - Отклонение цены исп. от рыночной.
		/// </summary>
		public readonly PlazaColumn CStrikeOffset;

		/// <summary>
		/// Adds cstrike_offs, the deviation of the strike from the market price, to the shared
		/// market-making columns.
		/// </summary>
		internal PlazaMarketMakingOptionColumns()
			: base("fut_risk_repl.mm_option")
		{
			CStrikeOffset = new PlazaColumn(Name, "cstrike_offs", typeof(decimal), true);
		}
	}
}
