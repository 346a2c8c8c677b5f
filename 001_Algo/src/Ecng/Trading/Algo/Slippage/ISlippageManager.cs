namespace Ecng.Trading.Algo.Slippage
{
	/// <summary>
	/// Рассчитывает проскальзывание.
	/// </summary>
	public interface ISlippageManager
	{
	}
}
