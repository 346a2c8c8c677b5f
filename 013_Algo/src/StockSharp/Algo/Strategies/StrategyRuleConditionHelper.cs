namespace StockSharp.Algo.Strategies
{
	using System;

	using StockSharp.Algo.Candles;
	using StockSharp.BusinessEntities;

	public static partial class StrategyRuleConditionHelper
	{
		/// <summary>
		/// The rule of the order's registration (<see cref="Registered"/>).
		/// </summary>
		public static StrategyRule<Order> WhenRegistered(this Order order, Connector connector) => order.Registered();

		/// <summary>
		/// The rule of the order's refusal (<see cref="Failed"/>).
		/// </summary>
		public static StrategyRule<OrderFail> WhenRegisterFailed(this Order order, Connector connector) => order.Failed();

		/// <summary>
		/// The rule of the order's cancellation (<see cref="Canceled"/>).
		/// </summary>
		public static StrategyRule<Order> WhenCanceled(this Order order, Connector connector) => order.Canceled();

		/// <summary>
		/// The rule of the order's full match (<see cref="Matched"/>).
		/// </summary>
		public static StrategyRule<Order> WhenMatched(this Order order, Connector connector) => order.Matched();

		/// <summary>
		/// The rule that fires for each candle the manager raises for the started series.
		/// </summary>
		public static StrategyRule<Candle> WhenCandles(this CandleManager candleManager, CandleSeries series)
		{
			if (candleManager == null)
				throw new ArgumentNullException(nameof(candleManager));

			return new NewCandleStrategyRule(candleManager.GetToken(series), c => true) { Name = "Candles " + series };
		}

		private sealed partial class AnonymousOrderStrategyRule
		{
			/// <summary>
			/// A rule that fires whenever the order is in a batch of changed orders.
			/// </summary>
			public AnonymousOrderStrategyRule(Order order)
				: base(order)
			{
				Name = "Order change event " + order.TransactionId;
				CheckTraderSubscribed();
			}
		}
	}
}
