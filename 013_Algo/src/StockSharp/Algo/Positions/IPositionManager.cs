namespace StockSharp.Algo.Positions
{
	using System;

	/// <summary>
	/// A manager that follows a position.
	/// </summary>
	public interface IPositionManager : IDisposable
	{
		/// <summary>The position.</summary>
		decimal Position { get; set; }

		/// <summary>Raised when <see cref="Position"/> changes.</summary>
		event Action PositionChanged;
	}
}
