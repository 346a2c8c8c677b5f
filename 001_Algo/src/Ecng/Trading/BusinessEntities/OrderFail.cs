namespace Ecng.Trading.BusinessEntities
{
	using System;

	/// <summary>
	/// An order the trading system refused, with the reason.
	/// </summary>
	public class OrderFail
	{
		public Order Order { get; set; }

		public Exception Error { get; set; }
	}
}
