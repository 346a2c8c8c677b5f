namespace Ecng.Trading.BusinessEntities
{
	using System;

	/// <summary>
	/// Сделка по собственной заявке.
	/// </summary>
	public class MyTrade : TradingEntity
	{
		private Order _order;
		private Trade _trade;

		/// <summary>
		/// Заявка, по которой совершена сделка.
		/// </summary>
		public Order Order
		{
			get { return _order; }
			set { Set(ref _order, value, nameof(Order)); }
		}

		/// <summary>
		/// Сделка.
		/// </summary>
		public Trade Trade
		{
			get { return _trade; }
			set { Set(ref _trade, value, nameof(Trade)); }
		}
	}
}
