namespace Ecng.Trading.BusinessEntities
{
	using System;

	/// <summary>
	/// A trade of an own order.
	/// </summary>
	public class MyTrade : TradingEntity
	{
		private Order _order;
		private Trade _trade;

		public Order Order
		{
			get { return _order; }
			set { Set(ref _order, value, nameof(Order)); }
		}

		public Trade Trade
		{
			get { return _trade; }
			set { Set(ref _trade, value, nameof(Trade)); }
		}
	}
}
