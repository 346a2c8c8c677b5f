namespace Ecng.Trading.Algo.PnL
{
	/// <summary>
	/// Рассчитывает прибыль-убыток.
	/// </summary>
	public interface IPnLManager
	{
	}
}
