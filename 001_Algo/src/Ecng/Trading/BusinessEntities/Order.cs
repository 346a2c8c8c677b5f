namespace Ecng.Trading.BusinessEntities
{
	using System;

	using Ecng.Common;

	/// <summary>
	/// An order.
	/// </summary>
	public class Order : TradingEntity
	{
		private long _id;
		private long _transactionId;
		private OrderDirections _direction;
		private OrderTypes _type;
		private OrderStates _state;
		private OrderStatus? _status;
		private double _price;
		private int _volume;
		private int _balance;
		private Security _security;
		private Portfolio _portfolio;
		private ITrader _trader;
		private DateTime _time;
		private DateTime _initializationTime;
		private DateTime? _cancelTime;
		private string _comment;
		private StopCondition _stopCondition;
		private Order _derivedOrder;
		private OrderExecutionConditions _executionCondition;

		public long Id
		{
			get { return _id; }
			set { Set(ref _id, value, nameof(Id)); }
		}

		public long TransactionId
		{
			get { return _transactionId; }
			set { Set(ref _transactionId, value, nameof(TransactionId)); }
		}

		public OrderDirections Direction
		{
			get { return _direction; }
			set { Set(ref _direction, value, nameof(Direction)); }
		}

		public OrderTypes Type
		{
			get { return _type; }
			set { Set(ref _type, value, nameof(Type)); }
		}

		public OrderStates State
		{
			get { return _state; }
			set { Set(ref _state, value, nameof(State)); }
		}

		public OrderStatus? Status
		{
			get { return _status; }
			set { Set(ref _status, value, nameof(Status)); }
		}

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

		public int Balance
		{
			get { return _balance; }
			set { Set(ref _balance, value, nameof(Balance)); }
		}

		public Security Security
		{
			get { return _security; }
			set { Set(ref _security, value, nameof(Security)); }
		}

		public Portfolio Portfolio
		{
			get { return _portfolio; }
			set { Set(ref _portfolio, value, nameof(Portfolio)); }
		}

		public ITrader Trader
		{
			get { return _trader; }
			set { Set(ref _trader, value, nameof(Trader)); }
		}

		public DateTime Time
		{
			get { return _time; }
			set { Set(ref _time, value, nameof(Time)); }
		}

		public DateTime InitializationTime
		{
			get { return _initializationTime; }
			set { Set(ref _initializationTime, value, nameof(InitializationTime)); }
		}

		public DateTime? CancelTime
		{
			get { return _cancelTime; }
			set { Set(ref _cancelTime, value, nameof(CancelTime)); }
		}

		public string Comment
		{
			get { return _comment; }
			set { Set(ref _comment, value, nameof(Comment)); }
		}

		public StopCondition StopCondition
		{
			get { return _stopCondition; }
			set { Set(ref _stopCondition, value, nameof(StopCondition)); }
		}

		public Order DerivedOrder
		{
			get { return _derivedOrder; }
			set { Set(ref _derivedOrder, value, nameof(DerivedOrder)); }
		}

		public OrderExecutionConditions ExecutionCondition
		{
			get { return _executionCondition; }
			set { Set(ref _executionCondition, value, nameof(ExecutionCondition)); }
		}

		/// <summary>A copy of every field.</summary>
		public Order Clone()
		{
			return (Order)CloneEntity();
		}

		public override string ToString()
		{
			return "{0} {1} {2}@{3}".Put(TransactionId, Direction, Volume, Price);
		}
	}
}
