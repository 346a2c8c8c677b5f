namespace Ecng.Trading.Algo.Testing
{
	using System;

	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// A trader whose market clock is driven by its caller.
	/// </summary>
	public interface ITimeShiftTrader : ITrader
	{
		void Reset(DateTime from);

		void Goto(DateTime time);
	}
}
