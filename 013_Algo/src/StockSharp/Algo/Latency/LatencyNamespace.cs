namespace StockSharp.Algo.Latency
{
	/// <summary>
	/// Holds the namespace that 011's window imports; nothing calls it.
	/// </summary>
	public static class LatencyNamespace
	{
	}
}

namespace StockSharp.Algo.Strategies.Indicators
{
	/// <summary>
	/// Holds the namespace that 011's window imports; nothing calls it.
	/// </summary>
	public static class StrategyIndicatorsNamespace
	{
	}
}

namespace StockSharp.Algo.Strategies.Testing
{
	/// <summary>
	/// Holds the namespace that 011's window imports; nothing calls it.
	/// </summary>
	public static class StrategyTestingNamespace
	{
	}
}
