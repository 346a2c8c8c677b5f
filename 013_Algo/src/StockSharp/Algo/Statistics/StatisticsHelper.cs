namespace StockSharp.Algo.Statistics
{
	/// <summary>
	/// Empty: nothing calls this namespace's members; 008 only imports the namespace.
	/// </summary>
	public static class StatisticsHelper
	{
	}
}
