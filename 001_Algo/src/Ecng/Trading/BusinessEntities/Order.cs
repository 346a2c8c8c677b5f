namespace Ecng.Trading.BusinessEntities
{
	using System;

	using Ecng.Common;

	/// <summary>
	/// Заявка.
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

		/// <summary>
		/// Идентификатор заявки в торговой системе.
		/// </summary>
		public long Id
		{
			get { return _id; }
			set { Set(ref _id, value, nameof(Id)); }
		}

		/// <summary>
		/// Идентификатор транзакции, присвоенный шлюзом при регистрации.
		/// </summary>
		public long TransactionId
		{
			get { return _transactionId; }
			set { Set(ref _transactionId, value, nameof(TransactionId)); }
		}

		/// <summary>
		/// Направление заявки.
		/// </summary>
		public OrderDirections Direction
		{
			get { return _direction; }
			set { Set(ref _direction, value, nameof(Direction)); }
		}

		/// <summary>
		/// Тип заявки.
		/// </summary>
		public OrderTypes Type
		{
			get { return _type; }
			set { Set(ref _type, value, nameof(Type)); }
		}

		/// <summary>
		/// Состояние заявки.
		/// </summary>
		public OrderStates State
		{
			get { return _state; }
			set { Set(ref _state, value, nameof(State)); }
		}

		/// <summary>
		/// Статус заявки, сообщенный торговой системой.
		/// </summary>
		public OrderStatus? Status
		{
			get { return _status; }
			set { Set(ref _status, value, nameof(Status)); }
		}

		/// <summary>
		/// Цена заявки.
		/// </summary>
		public double Price
		{
			get { return _price; }
			set { Set(ref _price, value, nameof(Price)); }
		}

		/// <summary>
		/// Объем заявки.
		/// </summary>
		public int Volume
		{
			get { return _volume; }
			set { Set(ref _volume, value, nameof(Volume)); }
		}

		/// <summary>
		/// Неисполненный остаток объема.
		/// </summary>
		public int Balance
		{
			get { return _balance; }
			set { Set(ref _balance, value, nameof(Balance)); }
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
		/// Портфель.
		/// </summary>
		public Portfolio Portfolio
		{
			get { return _portfolio; }
			set { Set(ref _portfolio, value, nameof(Portfolio)); }
		}

		/// <summary>
		/// Шлюз, через который работает заявка.
		/// </summary>
		public ITrader Trader
		{
			get { return _trader; }
			set { Set(ref _trader, value, nameof(Trader)); }
		}

		/// <summary>
		/// Время принятия заявки торговой системой.
		/// </summary>
		public DateTime Time
		{
			get { return _time; }
			set { Set(ref _time, value, nameof(Time)); }
		}

		/// <summary>
		/// Время регистрации заявки шлюзом.
		/// </summary>
		public DateTime InitializationTime
		{
			get { return _initializationTime; }
			set { Set(ref _initializationTime, value, nameof(InitializationTime)); }
		}

		/// <summary>
		/// Время снятия заявки.
		/// </summary>
		public DateTime? CancelTime
		{
			get { return _cancelTime; }
			set { Set(ref _cancelTime, value, nameof(CancelTime)); }
		}

		/// <summary>
		/// Комментарий.
		/// </summary>
		public string Comment
		{
			get { return _comment; }
			set { Set(ref _comment, value, nameof(Comment)); }
		}

		/// <summary>
		/// Условие стоп-заявки.
		/// </summary>
		public StopCondition StopCondition
		{
			get { return _stopCondition; }
			set { Set(ref _stopCondition, value, nameof(StopCondition)); }
		}

		/// <summary>
		/// Заявка, созданная сработавшей стоп-заявкой.
		/// </summary>
		public Order DerivedOrder
		{
			get { return _derivedOrder; }
			set { Set(ref _derivedOrder, value, nameof(DerivedOrder)); }
		}

		/// <summary>
		/// Условие исполнения.
		/// </summary>
		public OrderExecutionConditions ExecutionCondition
		{
			get { return _executionCondition; }
			set { Set(ref _executionCondition, value, nameof(ExecutionCondition)); }
		}

		/// <summary>
		/// Копия всех полей.
		/// </summary>
		public Order Clone()
		{
			return (Order)CloneEntity();
		}

		/// <summary>
		/// Строковое представление: транзакция, направление, объем и цена.
		/// </summary>
		public override string ToString()
		{
			return "{0} {1} {2}@{3}".Put(TransactionId, Direction, Volume, Price);
		}
	}
}
