namespace Ecng.Trading.BusinessEntities
{
	using System;

	/// <summary>
	/// Ценовой уровень стакана.
	/// </summary>
	public class Quote : TradingEntity
	{
		private double _price;
		private int _volume;
		private Security _security;
		private OrderDirections _orderDirection;

		/// <summary>
		/// Цена.
		/// </summary>
		public double Price
		{
			get { return _price; }
			set { Set(ref _price, value, nameof(Price)); }
		}

		/// <summary>
		/// Объем.
		/// </summary>
		public int Volume
		{
			get { return _volume; }
			set { Set(ref _volume, value, nameof(Volume)); }
		}

		/// <summary>
		/// Инструмент.
		/// </summary>
		public Security Security
		{
			get { return _security; }
			set { Set(ref _security, value, nameof(Security)); }
		}

		/// <summary>
		/// Сторона стакана (покупка или продажа).
		/// </summary>
		public OrderDirections OrderDirection
		{
			get { return _orderDirection; }
			set { Set(ref _orderDirection, value, nameof(OrderDirection)); }
		}

		/// <summary>
		/// Копия котировки.
		/// </summary>
		public Quote Clone()
		{
			return (Quote)CloneEntity();
		}
	}
}
