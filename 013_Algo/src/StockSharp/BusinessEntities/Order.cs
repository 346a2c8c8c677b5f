namespace StockSharp.BusinessEntities
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;

	using StockSharp.Messages;

	/// <summary>
	/// An order.
	/// </summary>
	public class Order : INotifyPropertyChanged
	{
		private ITrader _trader;
		private OrderStates _state;
		private decimal _balance;

		/// <summary>
		/// The exchange's id.
		/// </summary>
		public long? Id { get; set; }

		/// <summary>
		/// The registration id the connector gave.
		/// </summary>
		public long TransactionId { get; set; }

		/// <summary>
		/// The security.
		/// </summary>
		public Security Security { get; set; }

		/// <summary>
		/// The portfolio.
		/// </summary>
		public Portfolio Portfolio { get; set; }

		/// <summary>
		/// The side.
		/// </summary>
		public Sides Direction { get; set; }

		/// <summary>
		/// The type.
		/// </summary>
		public OrderTypes Type { get; set; }

		/// <summary>
		/// The price (0 for market orders).
		/// </summary>
		public decimal Price { get; set; }

		/// <summary>
		/// The volume.
		/// </summary>
		public decimal Volume { get; set; }

		/// <summary>
		/// The order a stop order made when it triggered.
		/// </summary>
		public Order DerivedOrder { get; set; }

		/// <summary>
		/// Extra values kept with the order.
		/// </summary>
		public IDictionary<object, object> ExtensionInfo { get; set; } = new Dictionary<object, object>();

		/// <summary>
		/// When the order was registered.
		/// </summary>
		public DateTimeOffset Time { get; set; }

		/// <summary>
		/// The volume not yet matched.
		/// </summary>
		public decimal Balance
		{
			get => _balance;
			set
			{
				_balance = value;
				OnPropertyChanged(nameof(Balance));
			}
		}

		/// <summary>
		/// The state.
		/// </summary>
		public OrderStates State
		{
			get => _state;
			set
			{
				_state = value;
				OnPropertyChanged(nameof(State));
			}
		}

		/// <summary>
		/// The connector the order was registered through.
		/// </summary>
		public ITrader Trader
		{
			get => _trader;
			set
			{
				_trader = value;
				OnPropertyChanged(nameof(Trader));
			}
		}

		/// <inheritdoc />
		public event PropertyChangedEventHandler PropertyChanged;

		private void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

		/// <inheritdoc />
		public override string ToString() => $"{TransactionId} {Direction} {Volume}@{Price} {Security} {State}";
	}

	/// <summary>
	/// A refused order or cancel.
	/// </summary>
	public class OrderFail
	{
		/// <summary>
		/// The order.
		/// </summary>
		public Order Order { get; set; }

		/// <summary>
		/// The reason.
		/// </summary>
		public Exception Error { get; set; }
	}

	/// <summary>
	/// Order directions of the older order conversions.
	/// </summary>
	public enum OrderDirections
	{
		/// <summary>
		/// Buy.
		/// </summary>
		Buy,

		/// <summary>
		/// Sell.
		/// </summary>
		Sell,
	}
}
