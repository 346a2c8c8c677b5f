namespace Ecng.Trading.Algo.Positions
{
	/// <summary>
	/// Рассчитывает позицию.
	/// </summary>
	public interface IPositionManager
	{
		/// <summary>
		/// Текущая позиция. Если отрицательная, то позиция короткая, иначе - длинная.
		/// </summary>
		long Position { get; }

		/// <summary>
		/// Рассчитать позицию по уже полученным сделкам.
		/// </summary>
		void Init();
	}
}
