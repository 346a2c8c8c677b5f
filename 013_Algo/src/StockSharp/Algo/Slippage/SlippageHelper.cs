namespace StockSharp.Algo.Slippage
{
	/// <summary>
	/// Empty: nothing calls this namespace's members; 012 only imports the namespace.
	/// </summary>
	public static class SlippageHelper
	{
	}
}
