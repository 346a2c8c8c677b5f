namespace StockSharp.Algo.Strategies.Messages
{
	/// <summary>
	/// A strategy the user is subscribed to (a row of the licence panel's grid; nothing fills it here).
	/// </summary>
	public class StrategySubscriptionInfoMessage
	{
	}
}
