namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// <p>Таблица "Сделки" ("multileg_deal" из схемы "Fut.ini").</p>
	/// </summary>
	public class PlazaMultiLegDealFutureColumns : PlazaColumns
	{
		/// <summary>
		/// <p>Идентификатор сделки.</p>
		/// <p>"DEALID".</p>
		/// </summary>
		public readonly PlazaColumn DealId;

		/// <summary>
		/// <p>Идентификатор торговой сессии.</p>
		/// <p>"SESSIONID".</p>
		/// </summary>
		public readonly PlazaColumn SessionId;

		/// <summary>
		/// <p>Внутренний номер главной ноги сделки.</p>
		/// <p>"ISINID".</p>
		/// </summary>
		public readonly PlazaColumn IsinId;

		/// <summary>
		/// <p>Фактическая цена сделки.</p>
		/// <p>"PRICE".</p>
		/// </summary>
		public readonly PlazaColumn Price;

		/// <summary>
		/// <p>Количество контрактов в сделке.</p>
		/// <p>"AMOUNT".</p>
		/// </summary>
		public readonly PlazaColumn Amount;

		/// <summary>
		/// <p>Время заключения сделки.</p>
		/// <p>"MOMENT".</p>
		/// </summary>
		public readonly PlazaColumn Moment;

		/// <summary>
		/// <p>Код-получатель (продавец).</p>
		/// <p>"SELLCODE".</p>
		/// </summary>
		public readonly PlazaColumn SellCode;

		/// <summary>
		/// <p>Код-получатель (покупатель).</p>
		/// <p>"BUYCODE".</p>
		/// </summary>
		public readonly PlazaColumn BuyCode;

		/// <summary>
		/// <p>Внутренний номер заявки на сделку (продавец).</p>
		/// <p>"SELLORDERID".</p>
		/// </summary>
		public readonly PlazaColumn SellOrderId;

		/// <summary>
		/// <p>Внешний (определяемый участником) номер заявки на сделку (продавец).</p>
		/// <p>"SELLEXTERNALID".</p>
		/// </summary>
		public readonly PlazaColumn SellExternalId;

		/// <summary>
		/// <p>Комментарий (определяемый участником) (продавец).</p>
		/// <p>"SELLCOMMENT".</p>
		/// </summary>
		public readonly PlazaColumn SellComment;

		/// <summary>
		/// <p>Признак агентской сделки (продавец).</p>
		/// <p>"SELLTRUST".</p>
		/// </summary>
		public readonly PlazaColumn SellTrust;

		/// <summary>
		/// <p>Маркер заявки на сделку (продавец).</p>
		/// <p>"SELLSTATUS".</p>
		/// </summary>
		public readonly PlazaColumn SellStatus;

		/// <summary>
		/// <p>Внутренний номер заявки на сделку (покупатель).</p>
		/// <p>"BUYORDERID".</p>
		/// </summary>
		public readonly PlazaColumn BuyOrderId;

		/// <summary>
		/// <p>Внешний (определяемый участником) номер заявки на сделку (покупатель).</p>
		/// <p>"BUYEXTERNALID".</p>
		/// </summary>
		public readonly PlazaColumn BuyExternalId;

		/// <summary>
		/// <p>Комментарий (определяемый участником) (покупатель).</p>
		/// <p>"BUYCOMMENT".</p>
		/// </summary>
		public readonly PlazaColumn BuyComment;

		/// <summary>
		/// <p>Признак агентской сделки (покупатель).</p>
		/// <p>"BUYTRUST".</p>
		/// </summary>
		public readonly PlazaColumn BuyTrust;

		/// <summary>
		/// <p>Маркер заявки на сделку (покупатель).</p>
		/// <p>"BUYSTATUS".</p>
		/// </summary>
		public readonly PlazaColumn BuyStatus;

		/// <summary>
		/// <p>Признак сделки, заключенной без использования системы.</p>
		/// <p>"NOSYSTEM".</p>
		/// </summary>
		public readonly PlazaColumn NoSystem;

		/// <summary>
		/// <p>Цена смежной ноги сделки.</p>
		/// <p>"RATEPRICE".</p>
		/// </summary>
		public readonly PlazaColumn RatePrice;

		/// <summary>
		/// <p>Котировка спреда.</p>
		/// <p>"SWAPPRICE".</p>
		/// </summary>
		public readonly PlazaColumn SwapPrice;

		/// <summary>
		/// <p>Признак хеджирующей сделки (продавец).</p>
		/// <p>"HEDGESELL".</p>
		/// </summary>
		public readonly PlazaColumn HedgeSell;

		/// <summary>
		/// <p>Признак хеджирующей сделки (покупатель).</p>
		/// <p>"HEDGEBUY".</p>
		/// </summary>
		public readonly PlazaColumn HedgeBuy;

		/// <summary>
		/// <p>Код группы для нательных счетов (продавец).</p>
		/// <p>"SELLCODERTS".</p>
		/// </summary>
		public readonly PlazaColumn SellCodeRts;

		/// <summary>
		/// <p>Код группы для нательных счетов (покупатель).</p>
		/// <p>"BUYCODERTS".</p>
		/// </summary>
		public readonly PlazaColumn BuyCodeRts;

		/// <summary>
		/// A concrete table that builds its columns directly on PlazaColumns. Every column is
		/// created with the flag set to true.
		/// </summary>
		internal PlazaMultiLegDealFutureColumns() : base(@"multileg_deal")
		{
			// DealId is read as Int64, the same type as DEALID in the orders log.
			DealId = new PlazaColumn(GetTableName(), "DEALID", typeof(Int64), true);

			SessionId = new PlazaColumn(GetTableName(), "SESSIONID", typeof(Int32), true);

			IsinId = new PlazaColumn(GetTableName(), "ISINID", typeof(Int32), true);

			// Prices in this table are read as PlazaDecimal.
			Price = new PlazaColumn(GetTableName(), "PRICE", typeof(PlazaDecimal), true);

			Amount = new PlazaColumn(GetTableName(), "AMOUNT", typeof(Int32), true);

			Moment = new PlazaColumn(GetTableName(), "MOMENT", typeof(DateTime), true);

			// The client codes are read as char. Buyer and seller fields come in matching pairs.
			SellCode = new PlazaColumn(GetTableName(), "SELLCODE", typeof(char), true);

			BuyCode = new PlazaColumn(GetTableName(), "BUYCODE", typeof(char), true);

			// The internal order numbers are Int64. The external numbers below are Int32.
			SellOrderId = new PlazaColumn(GetTableName(), "SELLORDERID", typeof(Int64), true);

			SellExternalId = new PlazaColumn(GetTableName(), "SELLEXTERNALID", typeof(Int32), true);

			SellComment = new PlazaColumn(GetTableName(), "SELLCOMMENT", typeof(string), true);

			// The trust, hedge and no-system flags are all read as bool.
			SellTrust = new PlazaColumn(GetTableName(), "SELLTRUST", typeof(bool), true);

			SellStatus = new PlazaColumn(GetTableName(), "SELLSTATUS", typeof(Int32), true);

			BuyOrderId = new PlazaColumn(GetTableName(), "BUYORDERID", typeof(Int64), true);

			BuyExternalId = new PlazaColumn(GetTableName(), "BUYEXTERNALID", typeof(Int32), true);

			BuyComment = new PlazaColumn(GetTableName(), "BUYCOMMENT", typeof(string), true);

			BuyTrust = new PlazaColumn(GetTableName(), "BUYTRUST", typeof(bool), true);

			BuyStatus = new PlazaColumn(GetTableName(), "BUYSTATUS", typeof(Int32), true);

			NoSystem = new PlazaColumn(GetTableName(), "NOSYSTEM", typeof(bool), true);

			// The same two price columns are also declared in the multi-leg orders log table, with
			// the same type.
			RatePrice = new PlazaColumn(GetTableName(), "RATEPRICE", typeof(PlazaDecimal), true);

			SwapPrice = new PlazaColumn(GetTableName(), "SWAPPRICE", typeof(PlazaDecimal), true);

			HedgeSell = new PlazaColumn(GetTableName(), "HEDGESELL", typeof(bool), true);

			HedgeBuy = new PlazaColumn(GetTableName(), "HEDGEBUY", typeof(bool), true);

			// These two char columns close the buyer and seller pairs.
			SellCodeRts = new PlazaColumn(GetTableName(), "SELLCODERTS", typeof(char), true);

			BuyCodeRts = new PlazaColumn(GetTableName(), "BUYCODERTS", typeof(char), true);

		}
	}
}
