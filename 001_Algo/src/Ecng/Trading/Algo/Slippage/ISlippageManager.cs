namespace Ecng.Trading.Algo.Slippage
{
	/// <summary>
	/// Counts slippage.
	/// </summary>
	public interface ISlippageManager
	{
	}
}
