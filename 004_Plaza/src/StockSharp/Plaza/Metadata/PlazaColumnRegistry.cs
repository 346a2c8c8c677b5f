/*
 * Gathers one column-set object for each Plaza table, exposed as public readonly fields and
 * created by field initializers when the registry is built. Several fields share a type, such as
 * the six aggregation fields, the two heartbeat fields and the nine sys-events fields. Each field
 * is still its own instance with its own column objects. That matters because PlazaColumnList
 * rejects a column whose index is not -1, so a column object can belong to only one list at a
 * time.
 */
namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// Колонки.
	/// </summary>
	public class PlazaColumnRegistry
	{
		/// <summary>
		/// Six fields of one type, for depths 5, 20 and 50 on futures and options; each instance
		/// builds fresh ReplId, ReplRev and ReplAct columns in the PlazaColumns constructor.
		/// </summary>
		public readonly PlazaAggregationColumns Aggregation5Future = new PlazaAggregationColumns();

		public readonly PlazaAggregationColumns Aggregation20Future = new PlazaAggregationColumns();

		public readonly PlazaAggregationColumns Aggregation50Future = new PlazaAggregationColumns();

		public readonly PlazaAggregationColumns Aggregation5Option = new PlazaAggregationColumns();

		public readonly PlazaAggregationColumns Aggregation20Option = new PlazaAggregationColumns();

		public readonly PlazaAggregationColumns Aggregation50Option = new PlazaAggregationColumns();

		/// <summary>
		/// BondIsinFuture, BondNkdFuture, BondNominalFuture and BondRegistryFuture each use a
		/// distinct column type, unlike the same-typed groups in this registry.
		/// </summary>
		public readonly PlazaBondIsinFutureColumns BondIsinFuture = new PlazaBondIsinFutureColumns();

		public readonly PlazaBondNkdFutureColumns BondNkdFuture = new PlazaBondNkdFutureColumns();
		
		public readonly PlazaBondNominalFutureColumns BondNominalFuture = new PlazaBondNominalFutureColumns();

		public readonly PlazaBondRegistryFutureColumns BondRegistryFuture = new PlazaBondRegistryFutureColumns();
		
		/// <summary>
		/// Future and CommonFuture are different types; CommonFuture's columns come from
		/// PlazaCommonDerivativeColumns plus two quote columns.
		/// </summary>
		public readonly PlazaFutureColumns Future = new PlazaFutureColumns();

		/// <summary>
		/// Through AllColumns this yields 29 columns: ReplId, ReplRev and ReplAct from
		/// PlazaColumns, 25 from PlazaCommonDerivativeColumns and isin_id_is_spec.
		/// </summary>
		public readonly PlazaCommonOptionColumns CommonOption = new PlazaCommonOptionColumns();

		/// <summary>
		/// Through AllColumns this yields 30 columns: the same 28 inherited ones plus cur_quote and
		/// cur_market_quote, all built with the table name PlazaTable.CommonFuture.
		/// </summary>
		public readonly PlazaCommonFutureColumns CommonFuture = new PlazaCommonFutureColumns();

		public readonly PlazaTradeOptionColumns TradeOption = new PlazaTradeOptionColumns();

		public readonly PlazaTradeFutureColumns TradeFuture = new PlazaTradeFutureColumns();
	
		/// <summary>
		/// Yields 21 columns: ReplId, ReplRev, ReplAct and 18 declared ones.
		/// </summary>
		public readonly PlazaDeliveryReportFutureColumns DeliveryReportFuture = new PlazaDeliveryReportFutureColumns();

		/// <summary>
		/// Built on the table name PlazaTable.ExpirationOrders and yields 10 columns.
		/// </summary>
		public readonly PlazaExpirationOrdersOptionColumns ExpirationOrdersOption = new PlazaExpirationOrdersOptionColumns();

		/// <summary>
		/// HeartBeatFuture and HeartBeatOption share a type, but as separate instances they hold
		/// separate column objects.
		/// </summary>
		public readonly PlazaHeartBeatColumns HeartBeatFuture = new PlazaHeartBeatColumns();

		public readonly PlazaHeartBeatColumns HeartBeatOption = new PlazaHeartBeatColumns();

		public readonly PlazaIndexColumns Index = new PlazaIndexColumns();

		public readonly PlazaIndexLogColumns IndexLog = new PlazaIndexLogColumns();

		public readonly PlazaInterClearingInfoFutureColumns InterClearingInfoFuture = new PlazaInterClearingInfoFutureColumns();
		
		public readonly PlazaInterClearingInfoOptionColumns InterClearingInfoOption = new PlazaInterClearingInfoOptionColumns();

		public readonly PlazaMultiLegOrdersLogFutureColumns MultiLegOrdersLogFuture = new PlazaMultiLegOrdersLogFutureColumns();

		public readonly PlazaMultiLegDealFutureColumns MultiLegDealFuture = new PlazaMultiLegDealFutureColumns();

		public readonly PlazaMultiLegFutureColumns MultiLegFuture = new PlazaMultiLegFutureColumns();

		/// <summary>
		/// The info and orders fields come as future and option pairs of distinct types;
		/// AnonymousOrdersBook and AnonymousOrdersBookInfo below reuse the two future types as
		/// further separate instances.
		/// </summary>
		public readonly PlazaOrderBookInfoFutureColumns OrderBookInfoFuture = new PlazaOrderBookInfoFutureColumns();

		public readonly PlazaOrderBookInfoOptionColumns OrderBookInfoOption = new PlazaOrderBookInfoOptionColumns();

		public readonly PlazaOrderBookOrdersFutureColumns OrderBookOrdersFuture = new PlazaOrderBookOrdersFutureColumns();

		public readonly PlazaOrderBookOrdersOptionColumns OrderBookOrdersOption = new PlazaOrderBookOrdersOptionColumns();

		/// <summary>
		/// OrdersLogFuture and OrdersLogOption use distinct types, unlike the heartbeat pair above.
		/// </summary>
		public readonly PlazaOrdersLogFutureColumns OrdersLogFuture = new PlazaOrdersLogFutureColumns();

		public readonly PlazaOrdersLogOptionColumns OrdersLogOption = new PlazaOrdersLogOptionColumns();

		public readonly PlazaAnonymousOrdersLogColumns AnonymousOrdersLog = new PlazaAnonymousOrdersLogColumns();

		public readonly PlazaAnonymousMultiLegOrdersLogColumns AnonymousMultiLegOrdersLog = new PlazaAnonymousMultiLegOrdersLogColumns();

		/// <summary>
		/// Anonymous orders of the order book snapshot.
		/// </summary>
		public readonly PlazaOrderBookOrdersFutureColumns AnonymousOrdersBook = new PlazaOrderBookOrdersFutureColumns();

		/// <summary>
		/// The orders log revision of the order book snapshot.
		/// </summary>
		public readonly PlazaOrderBookInfoFutureColumns AnonymousOrdersBookInfo = new PlazaOrderBookInfoFutureColumns();

		public readonly PlazaPositionColumns Positions = new PlazaPositionColumns();

		public readonly PlazaPortfolioColumns Portfolios = new PlazaPortfolioColumns();

		public readonly PlazaRejectedOrdersFutureColumns RejectedOrdersFuture = new PlazaRejectedOrdersFutureColumns();

		public readonly PlazaRejectedOrdersOptionColumns RejectedOrdersOption = new PlazaRejectedOrdersOptionColumns();

		public readonly PlazaSessionContentsFutureColumns SessionContentsFuture = new PlazaSessionContentsFutureColumns();

		public readonly PlazaSessionContentsOptionColumns SessionContentsOption = new PlazaSessionContentsOptionColumns();

		public readonly PlazaSessionColumns Session = new PlazaSessionColumns();

		public readonly PlazaSysMessagesColumns SysMessages = new PlazaSysMessagesColumns();

		public readonly PlazaSessionSettlementOptionColumns SessionSettlementOption = new PlazaSessionSettlementOptionColumns();

		public readonly PlazaSessionSettlementFutureColumns SessionSettlementFuture = new PlazaSessionSettlementFutureColumns();

		public readonly PlazaUsdOnlineColumns UsdOnline = new PlazaUsdOnlineColumns();

		/// <summary>
		/// Yields 8 columns; its RtsCode field holds the column named short_name, so name lookups
		/// in a PlazaColumnList use that string, not the field name.
		/// </summary>
		public readonly PlazaDilerColumns Diler = new PlazaDilerColumns();

		public readonly PlazaInvestorColumns Investor = new PlazaInvestorColumns();

		/// <summary>
		/// VcbFuture and VcbOption, like the margin and settlement pairs around them, use one
		/// distinct type per side.
		/// </summary>
		public readonly PlazaVcbFutureColumns VcbFuture = new PlazaVcbFutureColumns();

		public readonly PlazaVcbOptionColumns VcbOption = new PlazaVcbOptionColumns();

		public readonly PlazaVarMarginFutureColumns VarMarginFuture = new PlazaVarMarginFutureColumns();

		public readonly PlazaVarMarginOptionColumns VarMarginOption = new PlazaVarMarginOptionColumns();

		public readonly PlazaVolatilitySmileColumns VolatilitySmile = new PlazaVolatilitySmileColumns();

		public readonly PlazaVolatilityColumns Volatility = new PlazaVolatilityColumns();

		public readonly PlazaClearingMoneyColumns ClearingMoney = new PlazaClearingMoneyColumns();

		public readonly PlazaBaseContractsParamsColumns BaseContractsParams = new PlazaBaseContractsParamsColumns();

		public readonly PlazaFuturesParamsColumns FuturesParams = new PlazaFuturesParamsColumns();

		public readonly PlazaVirtualFuturesParamsColumns VirtualFuturesParams = new PlazaVirtualFuturesParamsColumns();

		public readonly PlazaOptionsParamsColumns OptionsParams = new PlazaOptionsParamsColumns();

		public readonly PlazaBrokerParamsColumns BrokerParams = new PlazaBrokerParamsColumns();

		public readonly PlazaClientParamsColumns ClientParams = new PlazaClientParamsColumns();

		/// <summary>
		/// The market-making fields pair a future type with an option type rather than sharing one.
		/// </summary>
		public readonly PlazaMarketMakingFutureColumns MarketMakingFutureParams = new PlazaMarketMakingFutureColumns();

		public readonly PlazaMarketMakingOptionColumns MarketMakingOptionParams = new PlazaMarketMakingOptionColumns();

		/// <summary>
		/// Nine fields of PlazaSysEventsColumns, from SysEventsTradeFuture through SysEventsInfo,
		/// each a separate instance.
		/// </summary>
		public readonly PlazaSysEventsColumns SysEventsTradeFuture = new PlazaSysEventsColumns();

		public readonly PlazaSysEventsColumns SysEventsTradeOption = new PlazaSysEventsColumns();

		public readonly PlazaSysEventsColumns SysEventsOrdersLog = new PlazaSysEventsColumns();

		public readonly PlazaSysEventsColumns SysEventsPositions = new PlazaSysEventsColumns();

		public readonly PlazaSysEventsColumns SysEventsPortfolios = new PlazaSysEventsColumns();

		public readonly PlazaSysEventsColumns SysEventsInfoFuture = new PlazaSysEventsColumns();

		public readonly PlazaSysEventsColumns SysEventsInfoOption = new PlazaSysEventsColumns();

		public readonly PlazaSysEventsColumns SysEventsClearingMoney = new PlazaSysEventsColumns();

		public readonly PlazaSysEventsColumns SysEventsInfo = new PlazaSysEventsColumns();

		/// <summary>
		/// From here on the Mcx fields come in Spot and Currency pairs, and each member of a pair
		/// has its own type.
		/// </summary>
		public readonly PlazaMcxTradesSpotColumns McxTradesSpot = new PlazaMcxTradesSpotColumns();

		public readonly PlazaMcxTradesCurrencyColumns McxTradesCurrency = new PlazaMcxTradesCurrencyColumns();

		public readonly PlazaMcxCommonSpotColumns McxCommonSpot = new PlazaMcxCommonSpotColumns();

		public readonly PlazaMcxCommonCurrencyColumns McxCommonCurrency = new PlazaMcxCommonCurrencyColumns();

		public readonly PlazaMcxOrderBookSpotColumns McxOrderBookSpot = new PlazaMcxOrderBookSpotColumns();

		public readonly PlazaMcxOrderBookCurrencyColumns McxOrderBookCurrency = new PlazaMcxOrderBookCurrencyColumns();

		public readonly PlazaMcxSecuritiesSpotColumns McxSecuritiesSpot = new PlazaMcxSecuritiesSpotColumns();

		public readonly PlazaMcxSecuritiesCurrencyColumns McxSecuritiesCurrency = new PlazaMcxSecuritiesCurrencyColumns();

		public readonly PlazaMcxCurrencySpotColumns McxCurrencySpot = new PlazaMcxCurrencySpotColumns();

		public readonly PlazaMcxCurrencyCurrencyColumns McxCurrencyCurrency = new PlazaMcxCurrencyCurrencyColumns();

		public readonly PlazaMcxBoardsSpotColumns McxBoardsSpot = new PlazaMcxBoardsSpotColumns();

		public readonly PlazaMcxBoardsCurrencyColumns McxBoardsCurrency = new PlazaMcxBoardsCurrencyColumns();

		public readonly PlazaMcxMarketsSpotColumns McxMarketsSpot = new PlazaMcxMarketsSpotColumns();

		public readonly PlazaMcxMarketsCurrencyColumns McxMarketsCurrency = new PlazaMcxMarketsCurrencyColumns();

		public readonly PlazaMcxSettleCodesSpotColumns McxSettleCodesSpot = new PlazaMcxSettleCodesSpotColumns();

		public readonly PlazaMcxSettleCodesCurrencyColumns McxSettleCodesCurrency = new PlazaMcxSettleCodesCurrencyColumns();

		public readonly PlazaMcxTeSysTimeSpotColumns McxTeSysTimeSpot = new PlazaMcxTeSysTimeSpotColumns();

		public readonly PlazaMcxTeSysTimeCurrencyColumns McxTeSysTimeCurrency = new PlazaMcxTeSysTimeCurrencyColumns();

		public readonly PlazaMcxTradeTimeSpotColumns McxTradeTimeSpot = new PlazaMcxTradeTimeSpotColumns();

		public readonly PlazaMcxTradeTimeCurrencyColumns McxTradeTimeCurrency = new PlazaMcxTradeTimeCurrencyColumns();

		public readonly PlazaMcxBcMessagesSpotColumns McxBcMessagesSpot = new PlazaMcxBcMessagesSpotColumns();

		public readonly PlazaMcxBcMessagesCurrencyColumns McxBcMessagesCurrency = new PlazaMcxBcMessagesCurrencyColumns();

		public readonly PlazaMcxTeInfoSpotColumns McxTeInfoSpot = new PlazaMcxTeInfoSpotColumns();

		public readonly PlazaMcxTeInfoCurrencyColumns McxTeInfoCurrency = new PlazaMcxTeInfoCurrencyColumns();

		public readonly PlazaMcxTrdTimeTypesSpotColumns McxTrdTimeTypesSpot = new PlazaMcxTrdTimeTypesSpotColumns();

		public readonly PlazaMcxTrdTimeTypesCurrencyColumns McxTrdTimeTypesCurrency = new PlazaMcxTrdTimeTypesCurrencyColumns();

		public readonly PlazaMcxSecSettleCodeSpotColumns McxSecSettleCodeSpot = new PlazaMcxSecSettleCodeSpotColumns();

		public readonly PlazaMcxSecSettleCodeCurrencyColumns McxSecSettleCodeCurrency = new PlazaMcxSecSettleCodeCurrencyColumns();

		/// <summary>
		/// Internal, so only this assembly creates registries; all field initializers above run in
		/// declaration order before this empty body.
		/// </summary>
		internal PlazaColumnRegistry()
		{
		}
	}
}
