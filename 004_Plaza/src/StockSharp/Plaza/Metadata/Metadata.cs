namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// Time of Plaza McxTeSys market.
	/// </summary>
	public abstract class PlazaMcxTeSysTimeColumns : PlazaColumns
	{
		/// <summary>
		/// Время.
		/// </summary>
		public readonly
			PlazaColumn Time;

		/// <summary>
		/// Дата.
		/// </summary>
		public readonly
			PlazaColumn Date;

		/// <summary>
		/// Микросекунды.
		/// </summary>
		public readonly
			PlazaColumn Microseconds;

		/// <summary>
		/// Дата торгов следующего дня.
		/// </summary>
		public readonly
			PlazaColumn TomorrowDate;

		/// <summary>
		/// Shared by TimeChangedCurr and TimeChangedSpot. The two subclasses add nothing and only
		/// pass their stream name. All four columns are required.
		/// </summary>
		internal PlazaMcxTeSysTimeColumns(String tableName)
			: base(tableName)
		{
			// Each column gets the object returned by GetStream(), which is called after
			// base(tableName) has run with the stream name. The type goes through PlazaType's
			// implicit conversion from Type. The empty initializer sets nothing, so the name, type
			// and required flag come only from the constructor arguments.
			Time = new PlazaColumn(GetStream(), "Время", typeof(System.DateTime), true) 
			{
			};
			Date = new PlazaColumn(GetStream(), "Дата", typeof(System.DateTime), true) 
			{
			};
			// Time, Date and Microseconds are three distinct columns, and the date of the next
			// trading day is a fourth DateTime.
			Microseconds = new PlazaColumn(GetStream(), "Микросекунды", typeof(int), true) 
			{
			};
			TomorrowDate = new PlazaColumn(GetStream(), "Дата торгов следующего дня", typeof(System.DateTime), true) 
			{
			};
		}
	}

	/// <summary>
	/// Available columns of stream &quot;TimeChangedCurr&quot;.
	/// </summary>
	public class PlazaMcxTeSysTimeCurrencyColumns : PlazaMcxTeSysTimeColumns
	{
		/// <summary>
		/// Passes only its stream name. Every column comes from PlazaMcxTimeColumns, so the
		/// currency and spot time streams have identical layouts.
		/// </summary>
		internal PlazaMcxTeSysTimeCurrencyColumns()
			: base("TimeChangedCurr")
		{
		}
	}

	/// <summary>
	/// Available columns of stream &quot;TimeChangedSpot&quot;.
	/// </summary>
	public class PlazaMcxTeSysTimeSpotColumns : PlazaMcxTeSysTimeColumns
	{
		internal PlazaMcxTeSysTimeSpotColumns()
			: base("TimeChangedSpot")
		{
		}
	}

	/// <summary>
	/// Характеристики параметров инструментов биржи срочного рынка.
	/// </summary>
	public abstract class PlazaMcxTradesColumns : PlazaColumns
	{
		/// <summary>
		/// Номер или код сделки.
		/// </summary>
		public readonly
			PlazaColumn TradeId;

		/// <summary>
		/// Время заключения.
		/// </summary>
		public readonly
			PlazaColumn TradeTime;

		/// <summary>
		/// Код режима торгов.
		/// </summary>
		public readonly
			PlazaColumn SecBoard;

		/// <summary>
		/// Код финансового инструмента.
		/// </summary>
		public readonly
			PlazaColumn SecCode;

		/// <summary>
		/// Цена.
		/// </summary>
		public readonly
			PlazaColumn Price;

		/// <summary>
		/// Количество.
		/// </summary>
		public readonly
			PlazaColumn Quantity;

		/// <summary>
		/// Код периода обращения.
		/// </summary>
		public readonly
			PlazaColumn Period;

		/// <summary>
		/// Код расчета по сделке.
		/// </summary>
		public readonly
			PlazaColumn SettleCode;

		/// <summary>
		/// Микросекунды.
		/// </summary>
		public readonly
			PlazaColumn Microseconds;

		/// <summary>
		/// Знак сделки (B-покупка, S-продажа).
		/// </summary>
		public readonly
			PlazaColumn BuySell;

		/// <summary>
		/// Сумма.
		/// </summary>
		public readonly
			PlazaColumn Value;

		/// <summary>
		/// Shared by the CurrTrades and SpotTrades streams. The base constructor runs before a
		/// subclass adds its own columns, so these eleven are always created first.
		/// </summary>
		internal PlazaMcxTradesColumns(String tableName)
			: base(tableName)
		{
			TradeId = new PlazaColumn(GetStream(), "Номер или код сделки", typeof(System.Int64), true) 
			{
			};
			TradeTime = new PlazaColumn(GetStream(), "Время заключения", typeof(System.DateTime), true) 
			{
			};
			SecBoard = new PlazaColumn(GetStream(), "Код режима торгов", typeof(System.String), true) 
			{
			};
			SecCode = new PlazaColumn(GetStream(), "Код финансового инструмента", typeof(System.String), true) 
			{
			};
			Price = new PlazaColumn(GetStream(), "Цена", typeof(System.Double), true) 
			{
			};
			// Quantity here is Int64, while the derivative streams carry their Amount columns as
			// int.
			Quantity = new PlazaColumn(GetStream(), "Количество", typeof(System.Int64), true) 
			{
			};
			// Period, SettleCode and Value are the only columns in the shared trade set marked not
			// required.
			Period = new PlazaColumn(GetStream(), "Код периода обращения", typeof(System.String), false) 
			{
			};
			SettleCode = new PlazaColumn(GetStream(), "Код расчета по сделке", typeof(System.String), false) 
			{
			};
			// Sub-second precision lives in this separate int column rather than inside TradeTime.
			Microseconds = new PlazaColumn(GetStream(), "Микросекунды", typeof(int), true) 
			{
			};
			BuySell = new PlazaColumn(GetStream(), "Знак сделки (B-покупка, S-продажа)", typeof(System.String), true) 
			{
			};
			Value = new PlazaColumn(GetStream(), "Сумма", typeof(System.Double), false) 
			{
			};
		}
	}

	/// <summary>
	/// Available columns of stream &quot;CurrTrades&quot;.
	/// </summary>
	public class PlazaMcxTradesCurrencyColumns : PlazaMcxTradesColumns
	{
		/// <summary>
		/// Накопленный купонный доход.
		/// </summary>
		public readonly
			PlazaColumn Accruedint;

		/// <summary>
		/// Passes CurrTrades to the base, then adds one optional column after the shared trade
		/// columns.
		/// </summary>
		internal PlazaMcxTradesCurrencyColumns()
			: base("CurrTrades")
		{
			// Accruedint is declared separately in each trades subclass rather than in
			// PlazaMcxTradesColumns. Code that holds only the base type cannot reach it.
			Accruedint = new PlazaColumn(GetStream(), "Накопленный купонный доход", typeof(System.Double), false) 
			{
			};
		}
	}

	/// <summary>
	/// Available columns of stream &quot;SpotTrades&quot;.
	/// </summary>
	public class PlazaMcxTradesSpotColumns : PlazaMcxTradesColumns
	{
		/// <summary>
		/// Накопленный купонный доход.
		/// </summary>
		public readonly
			PlazaColumn Accruedint;

		/// <summary>
		/// Доходность.
		/// </summary>
		public readonly
			PlazaColumn Yield;

		/// <summary>
		/// Зафиксированная плавающая процентная ставка.
		/// </summary>
		public readonly
			PlazaColumn RepoRate;

		/// <summary>
		/// Полная дисконтированная стоимость обеспечения первой части РЕПО.
		/// </summary>
		public readonly
			PlazaColumn RepoValue;

		/// <summary>
		/// Полная дисконтированная стоимость обеспечения второй части РЕПО.
		/// </summary>
		public readonly
			PlazaColumn Repo2Value;

		/// <summary>
		/// Срок РЕПО в календарных днях.
		/// </summary>
		public readonly
			PlazaColumn RepoTerm;

		/// <summary>
		/// Дата расчетов.
		/// </summary>
		public readonly
			PlazaColumn SettleDate;

		/// <summary>
		/// Цена открытия.
		/// </summary>
		public readonly
			PlazaColumn Open;

		/// <summary>
		/// Passes SpotTrades to the base, then adds eight optional columns after the shared trade
		/// columns.
		/// </summary>
		internal PlazaMcxTradesSpotColumns()
			: base("SpotTrades")
		{
			// Every column the spot stream adds beyond the shared trade set is marked not
			// required, as is Accruedint in the currency stream.
			Accruedint = new PlazaColumn(GetStream(), "Накопленный купонный доход", typeof(System.Double), false) 
			{
			};
			Yield = new PlazaColumn(GetStream(), "Доходность", typeof(System.Double), false) 
			{
			};
			RepoRate = new PlazaColumn(GetStream(), "Зафиксированная плавающая процентная ставка", typeof(System.Double), false) 
			{
			};
			RepoValue = new PlazaColumn(GetStream(), "Полная дисконтированная стоимость обеспечения первой части РЕПО", typeof(System.Double), false) 
			{
			};
			Repo2Value = new PlazaColumn(GetStream(), "Полная дисконтированная стоимость обеспечения второй части РЕПО", typeof(System.Double), false) 
			{
			};
			RepoTerm = new PlazaColumn(GetStream(), "Срок РЕПО в календарных днях", typeof(int), false) 
			{
			};
			SettleDate = new PlazaColumn(GetStream(), "Дата расчетов", typeof(System.DateTime), false) 
			{
			};
			Open = new PlazaColumn(GetStream(), "Цена открытия", typeof(System.Double), false) 
			{
			};
		}
	}

	/// <summary>
	/// Time of Plaza McxTeSys market.
	/// </summary>
	public abstract class PlazaMcxTradeTimeColumns : PlazaColumns
	{
		/// <summary>
		/// Время.
		/// </summary>
		public readonly
			PlazaColumn Time;

		/// <summary>
		/// Числовой код торгуемого финансового инструмента.
		/// </summary>
		public readonly
			PlazaColumn InstrId;

		/// <summary>
		/// Числовой код режима торгов.
		/// </summary>
		public readonly
			PlazaColumn BoardId;

		/// <summary>
		/// Тип режима торгов.
		/// </summary>
		public readonly
			PlazaColumn Type;

		/// <summary>
		/// Состояние режима торгов.
		/// </summary>
		public readonly
			PlazaColumn Status;

		/// <summary>
		/// Код финансового инструмента.
		/// </summary>
		public readonly
			PlazaColumn SecCode;

		/// <summary>
		/// Числовой код рынка.
		/// </summary>
		public readonly
			PlazaColumn MarketId;

		/// <summary>
		/// Shared by CurrTradeTime and SpotTradeTime. All seven columns are required, and all but
		/// Time are declared as strings.
		/// </summary>
		internal PlazaMcxTradeTimeColumns(String tableName)
			: base(tableName)
		{
			Time = new PlazaColumn(GetStream(), "Время", typeof(System.DateTime), true) 
			{
			};
			InstrId = new PlazaColumn(GetStream(), "Числовой код торгуемого финансового инструмента", typeof(System.String), true) 
			{
			};
			BoardId = new PlazaColumn(GetStream(), "Числовой код режима торгов", typeof(System.String), true) 
			{
			};
			Type = new PlazaColumn(GetStream(), "Тип режима торгов", typeof(System.String), true) 
			{
			};
			Status = new PlazaColumn(GetStream(), "Состояние режима торгов", typeof(System.String), true) 
			{
			};
			SecCode = new PlazaColumn(GetStream(), "Код финансового инструмента", typeof(System.String), true) 
			{
			};
			MarketId = new PlazaColumn(GetStream(), "Числовой код рынка", typeof(System.String), true) 
			{
			};
		}
	}

	/// <summary>
	/// Available columns of stream &quot;CurrTradeTime&quot;.
	/// </summary>
	public class PlazaMcxTradeTimeCurrencyColumns : PlazaMcxTradeTimeColumns
	{
		internal PlazaMcxTradeTimeCurrencyColumns()
			: base("CurrTradeTime")
		{
		}
	}

	/// <summary>
	/// Available columns of stream &quot;SpotTradeTime&quot;.
	/// </summary>
	public class PlazaMcxTradeTimeSpotColumns : PlazaMcxTradeTimeColumns
	{
		internal PlazaMcxTradeTimeSpotColumns()
			: base("SpotTradeTime")
		{
		}
	}

	/// <summary>
	/// Игровые дни, режимы торгов и их признаки.
	/// </summary>
	public abstract class PlazaMcxTrdTimeTypesColumns : PlazaColumns
	{
		/// <summary>
		/// Тип режима торгов.
		/// </summary>
		public readonly
			PlazaColumn Type;

		/// <summary>
		/// Описание режима торгов.
		/// </summary>
		public readonly
			PlazaColumn Description;

		/// <summary>
		/// Shared by CurrTrdTimeTypes and SpotTrdTimeTypes. Both columns are required strings.
		/// </summary>
		internal PlazaMcxTrdTimeTypesColumns(String tableName)
			: base(tableName)
		{
			Type = new PlazaColumn(GetStream(), "Тип режима торгов", typeof(System.String), true) 
			{
			};
			Description = new PlazaColumn(GetStream(), "Описание режима торгов", typeof(System.String), true) 
			{
			};
		}
	}

	/// <summary>
	/// Available columns of stream &quot;CurrTrdTimeTypes&quot;.
	/// </summary>
	public class PlazaMcxTrdTimeTypesCurrencyColumns : PlazaMcxTrdTimeTypesColumns
	{
		internal PlazaMcxTrdTimeTypesCurrencyColumns()
			: base("CurrTrdTimeTypes")
		{
		}
	}

	/// <summary>
	/// Available columns of stream &quot;SpotTrdTimeTypes&quot;.
	/// </summary>
	public class PlazaMcxTrdTimeTypesSpotColumns : PlazaMcxTrdTimeTypesColumns
	{
		internal PlazaMcxTrdTimeTypesSpotColumns()
			: base("SpotTrdTimeTypes")
		{
		}
	}

	/// <summary>
	/// Available columns of stream &quot;MultiLegDealFuture&quot;.
	/// </summary>
	public class PlazaMultiLegDealFutureColumns : PlazaColumns
	{
		/// <summary>
		/// Номер сделки.
		/// </summary>
		public readonly
			PlazaColumn DealId;

		/// <summary>
		/// Номер торговой сессии.
		/// </summary>
		public readonly
			PlazaColumn SessionId;

		/// <summary>
		/// Идентификатор инструмента.
		/// </summary>
		public readonly
			PlazaColumn IsinId;

		/// <summary>
		/// Цена.
		/// </summary>
		public readonly
			PlazaColumn Price;

		/// <summary>
		/// Количество.
		/// </summary>
		public readonly
			PlazaColumn Amount;

		/// <summary>
		/// Время сделки (UTC).
		/// </summary>
		public readonly
			PlazaColumn Moment;

		/// <summary>
		/// Код клиента продавца.
		/// </summary>
		public readonly
			PlazaColumn SellCode;

		/// <summary>
		/// Код клиента покупателя.
		/// </summary>
		public readonly
			PlazaColumn BuyCode;

		/// <summary>
		/// Номер заявки на второй стадии.
		/// </summary>
		public readonly
			PlazaColumn SellOrderId;

		/// <summary>
		/// Внутренний код участника продавца.
		/// </summary>
		public readonly
			PlazaColumn SellExternalId;

		/// <summary>
		/// Содержимое поля Comment заявки продавца.
		/// </summary>
		public readonly
			PlazaColumn SellComment;

		/// <summary>
		/// Признак передачи заявки продавца в торговую систему через внутреннюю систему участника.
		/// </summary>
		public readonly
			PlazaColumn SellTrust;

		/// <summary>
		/// Статус заявки продавца.
		/// </summary>
		public readonly
			PlazaColumn SellStatus;

		/// <summary>
		/// Номер заявки на первой стадии.
		/// </summary>
		public readonly
			PlazaColumn BuyOrderId;

		/// <summary>
		/// Внутренний код участника покупателя.
		/// </summary>
		public readonly
			PlazaColumn BuyExternalId;

		/// <summary>
		/// Содержимое поля Comment заявки покупателя.
		/// </summary>
		public readonly
			PlazaColumn BuyComment;

		/// <summary>
		/// Признак передачи заявки покупателя в торговую систему через внутреннюю систему участника.
		/// </summary>
		public readonly
			PlazaColumn BuyTrust;

		/// <summary>
		/// Статус заявки покупателя.
		/// </summary>
		public readonly
			PlazaColumn BuyStatus;

		/// <summary>
		/// Признак сделки, совершенной  вне торгово-клиринговой системы.
		/// </summary>
		public readonly
			PlazaColumn NoSystem;

		/// <summary>
		/// Ставка для расчета доходности.
		/// </summary>
		public readonly
			PlazaColumn RatePrice;

		/// <summary>
		/// Своп-ставка.
		/// </summary>
		public readonly
			PlazaColumn SwapPrice;

		/// <summary>
		/// Признак клиринга по хеджирующим позициям продавца.
		/// </summary>
		public readonly
			PlazaColumn HedgeSell;

		/// <summary>
		/// Признак клиринга по хеджирующим позициям покупателя.
		/// </summary>
		public readonly
			PlazaColumn HedgeBuy;

		/// <summary>
		/// Код клиента продавца в RTS_STANDARD и MICEX_INET_STAR.
		/// </summary>
		public readonly
			PlazaColumn SellCodeRts;

		/// <summary>
		/// Код клиента покупателя в RTS_STANDARD и MICEX_INET_STAR.
		/// </summary>
		public readonly
			PlazaColumn BuyCodeRts;

		/// <summary>
		/// A flat stream with no intermediate base class. Seller and buyer fields come in matching
		/// pairs: code, order id, external id, comment, trust, status, hedge and RTS code. Each
		/// pair shares one type, and every column in the stream is marked required.
		/// </summary>
		internal PlazaMultiLegDealFutureColumns()
			: base("MultiLegDealFuture")
		{
			// Deal and order ids in this stream are Int64, while the session, instrument and
			// amount columns are int.
			DealId = new PlazaColumn(GetStream(), "Номер сделки", typeof(System.Int64), true) 
			{
			};
			SessionId = new PlazaColumn(GetStream(), "Номер торговой сессии", typeof(int), true) 
			{
			};
			IsinId = new PlazaColumn(GetStream(), "Идентификатор инструмента", typeof(int), true) 
			{
			};
			Price = new PlazaColumn(GetStream(), "Цена", typeof(System.Double), true) 
			{
			};
			Amount = new PlazaColumn(GetStream(), "Количество", typeof(int), true) 
			{
			};
			Moment = new PlazaColumn(GetStream(), "Время сделки (UTC)", typeof(System.DateTime), true) 
			{
			};
			SellCode = new PlazaColumn(GetStream(), "Код клиента продавца", typeof(System.String), true) 
			{
			};
			BuyCode = new PlazaColumn(GetStream(), "Код клиента покупателя", typeof(System.String), true) 
			{
			};
			SellOrderId = new PlazaColumn(GetStream(), "Номер заявки на второй стадии", typeof(System.Int64), true) 
			{
			};
			SellExternalId = new PlazaColumn(GetStream(), "Внутренний код участника продавца", typeof(int), true) 
			{
			};
			// The comment is declared Byte[], not String as in the order streams, so the value is
			// typed as bytes rather than text. BuyComment follows the same rule.
			SellComment = new PlazaColumn(GetStream(), "Содержимое поля Comment заявки продавца", typeof(System.Byte[]), true) 
			{
			};
			SellTrust = new PlazaColumn(GetStream(), "Признак передачи заявки продавца в торговую систему через внутреннюю систему участника", typeof(bool), true) 
			{
			};
			SellStatus = new PlazaColumn(GetStream(), "Статус заявки продавца", typeof(int), true) 
			{
			};
			BuyOrderId = new PlazaColumn(GetStream(), "Номер заявки на первой стадии", typeof(System.Int64), true) 
			{
			};
			BuyExternalId = new PlazaColumn(GetStream(), "Внутренний код участника покупателя", typeof(int), true) 
			{
			};
			BuyComment = new PlazaColumn(GetStream(), "Содержимое поля Comment заявки покупателя", typeof(System.Byte[]), true) 
			{
			};
			BuyTrust = new PlazaColumn(GetStream(), "Признак передачи заявки покупателя в торговую систему через внутреннюю систему участника", typeof(bool), true) 
			{
			};
			BuyStatus = new PlazaColumn(GetStream(), "Статус заявки покупателя", typeof(int), true) 
			{
			};
			NoSystem = new PlazaColumn(GetStream(), "Признак сделки, совершенной  вне торгово-клиринговой системы", typeof(bool), true) 
			{
			};
			RatePrice = new PlazaColumn(GetStream(), "Ставка для расчета доходности", typeof(System.Double), true) 
			{
			};
			SwapPrice = new PlazaColumn(GetStream(), "Своп-ставка", typeof(System.Double), true) 
			{
			};
			HedgeSell = new PlazaColumn(GetStream(), "Признак клиринга по хеджирующим позициям продавца", typeof(bool), true) 
			{
			};
			HedgeBuy = new PlazaColumn(GetStream(), "Признак клиринга по хеджирующим позициям покупателя", typeof(bool), true) 
			{
			};
			SellCodeRts = new PlazaColumn(GetStream(), "Код клиента продавца в RTS_STANDARD и MICEX_INET_STAR", typeof(System.String), true) 
			{
			};
			BuyCodeRts = new PlazaColumn(GetStream(), "Код клиента покупателя в RTS_STANDARD и MICEX_INET_STAR", typeof(System.String), true) 
			{
			};
		}
	}

	/// <summary>
	/// Available columns of stream &quot;MultiLegFuture&quot;.
	/// </summary>
	public class PlazaMultiLegFutureColumns : PlazaColumns
	{
		/// <summary>
		/// Номер торговой сессии.
		/// </summary>
		public readonly
			PlazaColumn SessionId;

		/// <summary>
		/// Идентификатор инструмента.
		/// </summary>
		public readonly
			PlazaColumn IsinId;

		/// <summary>
		/// Идентификатор связанного инструмента.
		/// </summary>
		public readonly
			PlazaColumn IsinIdLeg;

		/// <summary>
		/// Отношение количества контрактов в данной ноге к количеству контрактов в ноге по базовому активу.
		/// </summary>
		public readonly
			PlazaColumn QtyRatio;

		/// <summary>
		/// Every column, including QtyRatio, is an int, so only whole-number ratios can be held.
		/// </summary>
		internal PlazaMultiLegFutureColumns()
			: base("MultiLegFuture")
		{
			SessionId = new PlazaColumn(GetStream(), "Номер торговой сессии", typeof(int), true) 
			{
			};
			IsinId = new PlazaColumn(GetStream(), "Идентификатор инструмента", typeof(int), true) 
			{
			};
			IsinIdLeg = new PlazaColumn(GetStream(), "Идентификатор связанного инструмента", typeof(int), true) 
			{
			};
			QtyRatio = new PlazaColumn(GetStream(), "Отношение количества контрактов в данной ноге к количеству контрактов в ноге по базовому активу", typeof(int), true) 
			{
			};
		}
	}

	/// <summary>
	/// Available columns of stream &quot;MultiLegOrdersLogFuture&quot;.
	/// </summary>
	public class PlazaMultiLegOrdersLogFutureColumns : PlazaOrdersDerivativeColumns
	{
		/// <summary>
		/// Ставка для расчета доходности.
		/// </summary>
		public readonly
			PlazaColumn RatePrice;

		/// <summary>
		/// Своп-ставка.
		/// </summary>
		public readonly
			PlazaColumn SwapPrice;

		/// <summary>
		/// Derives from PlazaOrdersDerivativeColumns, not from PlazaOrdersLogDerivativeColumns, so
		/// DealId and DealPrice are not among its columns even though the stream is an order log.
		/// RatePrice and SwapPrice are added instead, and both are marked required.
		/// </summary>
		internal PlazaMultiLegOrdersLogFutureColumns()
			: base("MultiLegOrdersLogFuture")
		{
			RatePrice = new PlazaColumn(GetStream(), "Ставка для расчета доходности", typeof(System.Double), true) 
			{
			};
			SwapPrice = new PlazaColumn(GetStream(), "Своп-ставка", typeof(System.Double), true) 
			{
			};
		}
	}

	/// <summary>
	/// Available columns of stream &quot;OptionsParams&quot;.
	/// </summary>
	public class PlazaOptionsParamsColumns : PlazaColumns
	{
		/// <summary>
		/// Код срочного контракта.
		/// </summary>
		public readonly
			PlazaColumn Isin;

		/// <summary>
		/// Идентификатор инструмента.
		/// </summary>
		public readonly
			PlazaColumn IsinId;

		/// <summary>
		/// Код базового актива.
		/// </summary>
		public readonly
			PlazaColumn IsinBase;

		/// <summary>
		/// Цена исполнения.
		/// </summary>
		public readonly
			PlazaColumn Strike;

		/// <summary>
		/// Тип опциона.
		/// </summary>
		public readonly
			PlazaColumn OptType;

		/// <summary>
		/// Расчетная цена.
		/// </summary>
		public readonly
			PlazaColumn SettlPrice;

		/// <summary>
		/// ГО 1/2.
		/// </summary>
		public readonly
			PlazaColumn BaseGOSell;

		/// <summary>
		/// ГО 3/4.
		/// </summary>
		public readonly
			PlazaColumn SynthBaseGO;

		/// <summary>
		/// ГО 5/6.
		/// </summary>
		public readonly
			PlazaColumn BaseGOBuy;

		/// <summary>
		/// All nine columns are required. Instrument codes are strings, IsinId is an int and
		/// OptType is a single byte.
		/// </summary>
		internal PlazaOptionsParamsColumns()
			: base("OptionsParams")
		{
			Isin = new PlazaColumn(GetStream(), "Код срочного контракта", typeof(System.String), true) 
			{
			};
			IsinId = new PlazaColumn(GetStream(), "Идентификатор инструмента", typeof(int), true) 
			{
			};
			IsinBase = new PlazaColumn(GetStream(), "Код базового актива", typeof(System.String), true) 
			{
			};
			Strike = new PlazaColumn(GetStream(), "Цена исполнения", typeof(System.Double), true) 
			{
			};
			OptType = new PlazaColumn(GetStream(), "Тип опциона", typeof(System.Byte), true) 
			{
			};
			SettlPrice = new PlazaColumn(GetStream(), "Расчетная цена", typeof(System.Double), true) 
			{
			};
			// The three ГО columns are decimal, while Strike and SettlPrice are double. Arithmetic
			// that mixes them needs an explicit conversion.
			BaseGOSell = new PlazaColumn(GetStream(), "ГО 1/2", typeof(System.Decimal), true) 
			{
			};
			SynthBaseGO = new PlazaColumn(GetStream(), "ГО 3/4", typeof(System.Decimal), true) 
			{
			};
			BaseGOBuy = new PlazaColumn(GetStream(), "ГО 5/6", typeof(System.Decimal), true) 
			{
			};
		}
	}

	/// <summary>
	/// Order book info.
	/// </summary>
	public abstract class PlazaOrderBookInfoDerivativeColumns : PlazaColumns
	{
		/// <summary>
		/// Инкрементный номер информационного кадра в потоке.
		/// </summary>
		public readonly
			PlazaColumn InfoId;

		/// <summary>
		/// Ревизия в последней транзакции перед моментом формирования кадра.
		/// </summary>
		public readonly
			PlazaColumn LogRevision;

		/// <summary>
		/// Время обновления кадра (UTC).
		/// </summary>
		public readonly
			PlazaColumn Moment;

		/// <summary>
		/// Shared by OrderBookInfoFuture and OrderBookInfoOption. InfoId and LogRevision are Int64,
		/// and all three columns are required.
		/// </summary>
		internal PlazaOrderBookInfoDerivativeColumns(String tableName)
			: base(tableName)
		{
			InfoId = new PlazaColumn(GetStream(), "Инкрементный номер информационного кадра в потоке", typeof(System.Int64), true) 
			{
			};
			LogRevision = new PlazaColumn(GetStream(), "Ревизия в последней транзакции перед моментом формирования кадра", typeof(System.Int64), true) 
			{
			};
			Moment = new PlazaColumn(GetStream(), "Время обновления кадра (UTC)", typeof(System.DateTime), true) 
			{
			};
		}
	}

	/// <summary>
	/// Available columns of stream &quot;OrderBookInfoFuture&quot;.
	/// </summary>
	public class PlazaOrderBookInfoFutureColumns : PlazaOrderBookInfoDerivativeColumns
	{
		/// <summary>
		/// Adds nothing to the base; the option counterpart has the same three columns under
		/// another stream name.
		/// </summary>
		internal PlazaOrderBookInfoFutureColumns()
			: base("OrderBookInfoFuture")
		{
		}
	}

	/// <summary>
	/// Available columns of stream &quot;OrderBookInfoOption&quot;.
	/// </summary>
	public class PlazaOrderBookInfoOptionColumns : PlazaOrderBookInfoDerivativeColumns
	{
		internal PlazaOrderBookInfoOptionColumns()
			: base("OrderBookInfoOption")
		{
		}
	}

	/// <summary>
	/// Get the current state of the order book.
	/// </summary>
	public abstract class PlazaOrderBookOrdersDerivativeColumns : PlazaOrdersDerivativeColumns
	{
		/// <summary>
		/// Время размещения заявки (UTC).
		/// </summary>
		public readonly
			PlazaColumn InitMoment;

		/// <summary>
		/// Начальное количество контрактов в котировке.
		/// </summary>
		public readonly
			PlazaColumn InitAmount;

		/// <summary>
		/// Adds two columns on top of the full order set inherited through
		/// PlazaOrdersDerivativeColumns. The Future and Option subclasses differ only by the stream
		/// name they pass in.
		/// </summary>
		internal PlazaOrderBookOrdersDerivativeColumns(String tableName)
			: base(tableName)
		{
			InitMoment = new PlazaColumn(GetStream(), "Время размещения заявки (UTC)", typeof(System.DateTime), true) 
			{
			};
			InitAmount = new PlazaColumn(GetStream(), "Начальное количество контрактов в котировке", typeof(int), true) 
			{
			};
		}
	}

	/// <summary>
	/// Available columns of stream &quot;OrderBookOrdersFuture&quot;.
	/// </summary>
	public class PlazaOrderBookOrdersFutureColumns : PlazaOrderBookOrdersDerivativeColumns
	{
		/// <summary>
		/// Adds nothing; the order columns and InitMoment and InitAmount all come from the base
		/// classes.
		/// </summary>
		internal PlazaOrderBookOrdersFutureColumns()
			: base("OrderBookOrdersFuture")
		{
		}
	}

	/// <summary>
	/// Available columns of stream &quot;OrderBookOrdersOption&quot;.
	/// </summary>
	public class PlazaOrderBookOrdersOptionColumns : PlazaOrderBookOrdersDerivativeColumns
	{
		internal PlazaOrderBookOrdersOptionColumns()
			: base("OrderBookOrdersOption")
		{
		}
	}

	/// <summary>
	/// Available columns of derivative orders streams.
	/// </summary>
	public abstract class PlazaOrdersDerivativeColumns : PlazaBaseOrdersColumns
	{
		/// <summary>
		/// Код клиента.
		/// </summary>
		public readonly
			PlazaColumn ClientCode;

		/// <summary>
		/// Заполняемое клиентом поле комментария.
		/// </summary>
		public readonly
			PlazaColumn Comment;

		/// <summary>
		/// Признак передачи заявки в торговую систему для хеджирования. В случае отсутствия биты заявка не передается в торговую систему.
		/// </summary>
		public readonly
			PlazaColumn Hedge;

		/// <summary>
		/// Флаг признак использования.
		/// </summary>
		public readonly
			PlazaColumn Trust;

		/// <summary>
		/// Внутренний код участника.
		/// </summary>
		public readonly
			PlazaColumn ExtId;

		/// <summary>
		/// Логин, с которым была отправлена транзакция 
		/// .
		/// </summary>
		public readonly
			PlazaColumn LoginFrom;

		/// <summary>
		/// Идентификатор брокера, в интересах которого отправлена транзакция.
		/// </summary>
		public readonly
			PlazaColumn BrokerTo;

		/// <summary>
		/// Идентификатор брокера, в интересах которого отправлена транзакция.
		/// </summary>
		public readonly
			PlazaColumn BrokerToRts;

		/// <summary>
		/// Дата окончания жизни заявки.
		/// </summary>
		public readonly
			PlazaColumn DateOrderExpiration;

		/// <summary>
		/// Номер первичной заявки.
		/// </summary>
		public readonly
			PlazaColumn OrderId1;

		/// <summary>
		/// Идентификатор брокера, с которого была отправлена транзакция.
		/// </summary>
		public readonly
			PlazaColumn BrokerFromRts;

		/// <summary>
		/// Runs after the PlazaBaseOrdersColumns constructor has finished, so those columns exist
		/// before any created here. Every order stream subclass inherits these eleven columns:
		/// order book, order log and multi-leg order log.
		/// </summary>
		internal PlazaOrdersDerivativeColumns(String tableName)
			: base(tableName)
		{
			// ClientCode and Comment are required strings. Hedge and Trust, created next, are
			// optional bools.
			ClientCode = new PlazaColumn(GetStream(), "Код клиента", typeof(System.String), true) 
			{
			};
			Comment = new PlazaColumn(GetStream(), "Заполняемое клиентом поле комментария", typeof(System.String), true) 
			{
			};
			Hedge = new PlazaColumn(GetStream(), "Признак передачи заявки в торговую систему для хеджирования", typeof(bool), false) 
			{
			};
			Trust = new PlazaColumn(GetStream(), "Флаг признак использования", typeof(bool), false) 
			{
			};
			ExtId = new PlazaColumn(GetStream(), "Внутренний код участника", typeof(int), true) 
			{
			};
			LoginFrom = new PlazaColumn(GetStream(), "Логин, с которым была отправлена транзакция", typeof(System.String), false) 
			{
			};
			BrokerTo = new PlazaColumn(GetStream(), "Идентификатор брокера, в интересах которого отправлена транзакция", typeof(System.String), false) 
			{
			};
			BrokerToRts = new PlazaColumn(GetStream(), "Идентификатор брокера, в интересах которого отправлена транзакция", typeof(System.String), false) 
			{
			};
			// DateOrderExpiration is required, while the login and broker columns around it are
			// not.
			DateOrderExpiration = new PlazaColumn(GetStream(), "Дата окончания жизни заявки", typeof(System.DateTime), true) 
			{
			};
			// OrderId1 is Int64, like the order ids elsewhere, and is marked not required.
			OrderId1 = new PlazaColumn(GetStream(), "Номер первичной заявки", typeof(System.Int64), false) 
			{
			};
			BrokerFromRts = new PlazaColumn(GetStream(), "Идентификатор брокера, с которого была отправлена транзакция", typeof(System.String), false) 
			{
			};
		}
	}

	/// <summary>
	/// Available columns of order log streams.
	/// </summary>
	public abstract class PlazaOrdersLogDerivativeColumns : PlazaOrdersDerivativeColumns
	{
		/// <summary>
		/// Идентификатор сделки, список которых был получен в ответ на транзакцию. Присутствует только в ответных транзакциях.
		/// </summary>
		public readonly
			PlazaColumn DealId;

		/// <summary>
		/// Цена последней сделки, список которых был получен в ответ на транзакцию. Присутствует только в ответных транзакциях.
		/// </summary>
		public readonly
			PlazaColumn DealPrice;

		/// <summary>
		/// Both columns here are marked not required, in line with their summaries saying they
		/// appear only in reply transactions. All other order-log columns come from
		/// PlazaOrdersDerivativeColumns.
		/// </summary>
		internal PlazaOrdersLogDerivativeColumns(String tableName)
			: base(tableName)
		{
			DealId = new PlazaColumn(GetStream(), "Идентификатор сделки, список которых был получен в ответ на транзакцию", typeof(System.Int64), false) 
			{
			};
			DealPrice = new PlazaColumn(GetStream(), "Цена последней сделки, список которых был получен в ответ на транзакцию", typeof(System.Double), false) 
			{
			};
		}
	}

	/// <summary>
	/// Available columns of stream &quot;OrdersLogFuture&quot;.
	/// </summary>
	public class PlazaOrdersLogFutureColumns : PlazaOrdersLogDerivativeColumns
	{
		/// <summary>
		/// Adds nothing; the option order log has the same columns under another stream name.
		/// </summary>
		internal PlazaOrdersLogFutureColumns()
			: base("OrdersLogFuture")
		{
		}
	}

	/// <summary>
	/// Available columns of stream &quot;OrdersLogOption&quot;.
	/// </summary>
	public class PlazaOrdersLogOptionColumns : PlazaOrdersLogDerivativeColumns
	{
		internal PlazaOrdersLogOptionColumns()
			: base("OrdersLogOption")
		{
		}
	}
}
