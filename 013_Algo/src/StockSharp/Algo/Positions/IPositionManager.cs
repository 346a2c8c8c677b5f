namespace StockSharp.Algo.Positions
{
	using System;
	using System.Collections.Generic;

	using StockSharp.BusinessEntities;

	/// <summary>
	/// A manager that follows a position.
	/// </summary>
	public interface IPositionManager : IDisposable
	{
		/// <summary>
		/// The position.
		/// </summary>
		decimal Position { get; set; }

		/// <summary>
		/// The positions by security (a manager of one position gives it with no security).
		/// </summary>
		IEnumerable<KeyValuePair<Security, decimal>> Positions { get; }

		/// <summary>
		/// Raised when <see cref="Position"/> changes.
		/// </summary>
		event Action PositionChanged;
	}
}
