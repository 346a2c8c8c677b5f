namespace StockSharp.Algo.Strategies
{
	using StockSharp.BusinessEntities;

	public static partial class StrategyRuleConditionHelper
	{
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
