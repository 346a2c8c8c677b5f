namespace Ecng.Trading.Algo.PnL
{
	/// <summary>
	/// Counts a profit and loss.
	/// </summary>
	public interface IPnLManager
	{
	}
}
