namespace Ecng.Trading.BusinessEntities
{
	/// <summary>Order side.</summary>
	public enum OrderDirections
	{
		Buy,
		Sell,
	}

	/// <summary>Order life-cycle state.</summary>
	public enum OrderStates
	{
		None,
		Active,
		Done,
		Failed,
	}

	/// <summary>Order type.</summary>
	public enum OrderTypes
	{
		Limit,
		Market,
		Conditional,
	}

	/// <summary>Order status reported by the trading system.</summary>
	public enum OrderStatus
	{
		SentToServer,
		ReceiveByServer,
		Accepted,
		NotAcceptedByManager,
		CanceledByManager,
		NotDone,
		GateError,
	}

	/// <summary>Order execution condition.</summary>
	public enum OrderExecutionConditions
	{
		PutInQueue,
	}

	/// <summary>Security type.</summary>
	public enum SecurityTypes
	{
		Stock,
		Future,
		Currency,
	}

	/// <summary>Security trading state.</summary>
	public enum SecurityStates
	{
		Trading,
		Stoped,
	}

	/// <summary>How a price is rounded to the price step.</summary>
	public enum ShrinkRules
	{
		Auto,
		Less,
		More,
	}

	/// <summary>Which price of the book a market price is.</summary>
	public enum MarketPriceTypes
	{
		Opposite,
		Following,
		Middle,
	}

	/// <summary>The kind of a <see cref="Unit"/>.</summary>
	public enum UnitTypes
	{
		Absolute,
		Percent,
		Step,
	}
}
