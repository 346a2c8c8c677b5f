namespace Ecng.Trading.Algo.Positions
{
	/// <summary>
	/// Counts a position.
	/// </summary>
	public interface IPositionManager
	{
		long Position { get; }

		void Init();
	}
}
