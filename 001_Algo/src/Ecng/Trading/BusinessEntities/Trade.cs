namespace Ecng.Trading.BusinessEntities
{
	using System;

	/// <summary>
	/// Сделка на рынке.
	/// </summary>
	public class Trade : TradingEntity
	{
		private long _id;
		private double _price;
		private int _volume;
		private DateTime _time;
		private Security _security;
		private OrderDirections? _orderDirection;

		/// <summary>
		/// Идентификатор сделки.
		/// </summary>
		public long Id
		{
			get { return _id; }
			set { Set(ref _id, value, nameof(Id)); }
		}

		/// <summary>
		/// Цена сделки.
		/// </summary>
		public double Price
		{
			get { return _price; }
			set { Set(ref _price, value, nameof(Price)); }
		}

		/// <summary>
		/// Объем сделки.
		/// </summary>
		public int Volume
		{
			get { return _volume; }
			set { Set(ref _volume, value, nameof(Volume)); }
		}

		/// <summary>
		/// Время сделки.
		/// </summary>
		public DateTime Time
		{
			get { return _time; }
			set { Set(ref _time, value, nameof(Time)); }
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
		/// Направление заявки, инициировавшей сделку, если известно.
		/// </summary>
		public OrderDirections? OrderDirection
		{
			get { return _orderDirection; }
			set { Set(ref _orderDirection, value, nameof(OrderDirection)); }
		}
	}
}
