namespace Ecng.Trading.BusinessEntities
{
	using System;

	/// <summary>
	/// A price level of a book.
	/// </summary>
	public class Quote : TradingEntity
	{
		private double _price;
		private int _volume;
		private Security _security;
		private OrderDirections _orderDirection;

		public double Price
		{
			get { return _price; }
			set { Set(ref _price, value, nameof(Price)); }
		}

		public int Volume
		{
			get { return _volume; }
			set { Set(ref _volume, value, nameof(Volume)); }
		}

		public Security Security
		{
			get { return _security; }
			set { Set(ref _security, value, nameof(Security)); }
		}

		public OrderDirections OrderDirection
		{
			get { return _orderDirection; }
			set { Set(ref _orderDirection, value, nameof(OrderDirection)); }
		}

		/// <summary>A copy of the quote.</summary>
		public Quote Clone()
		{
			return (Quote)CloneEntity();
		}
	}
}
