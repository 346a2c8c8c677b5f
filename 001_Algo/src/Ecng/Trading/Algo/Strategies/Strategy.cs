namespace Ecng.Trading.Algo.Strategies
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;

	using Ecng.Collections;
	using Ecng.Common;
	using Ecng.Trading.Algo.Positions;
	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// Чего требует шаг стратегии.
	/// </summary>
	public enum StrategyProcessResults
	{
		/// <summary>
		/// Продолжить работу.
		/// </summary>
		Continue,
		/// <summary>
		/// Остановить стратегию.
		/// </summary>
		Stop,
		/// <summary>
		/// Завершить стратегию.
		/// </summary>
		End,
	}

	/// <summary>
	/// Состояние работы стратегии.
	/// </summary>
	public enum StrategyProcessStates
	{
		/// <summary>
		/// Запущена.
		/// </summary>
		Runned,
		/// <summary>
		/// Останавливается.
		/// </summary>
		Stopping,
		/// <summary>
		/// Остановлена.
		/// </summary>
		Stopped,
	}

	/// <summary>
	/// Наихудшее из сообщений, записанных стратегией в лог.
	/// </summary>
	public enum StrategyErrorStates
	{
		/// <summary>
		/// Ни предупреждений, ни ошибок.
		/// </summary>
		None,
		/// <summary>
		/// Предупреждение.
		/// </summary>
		Warning,
		/// <summary>
		/// Ошибка.
		/// </summary>
		Error,
	}

	/// <summary>
	/// Состояние работы обработчика стратегий.
	/// </summary>
	public enum StrategyManagerStates
	{
		/// <summary>
		/// Запущен.
		/// </summary>
		Runned,
		/// <summary>
		/// Останавливается.
		/// </summary>
		Stopping,
		/// <summary>
		/// Остановлен.
		/// </summary>
		Stopped,
		/// <summary>
		/// Приостановлен.
		/// </summary>
		Suspended,
	}

	/// <summary>
	/// Когда завершается пакет стратегий.
	/// </summary>
	public enum BatchFinishModes
	{
		/// <summary>
		/// Пакет завершается, когда в нем не остается дочерних стратегий.
		/// </summary>
		All,
		/// <summary>
		/// Пакет завершается, когда завершается первая дочерняя стратегия.
		/// </summary>
		First,
		/// <summary>
		/// Пакет завершается, когда в нем не остается дочерних стратегий.
		/// </summary>
		AllStrategies,
	}

	/// <summary>
	/// Дочерние стратегии; дочерняя стратегия получает шлюз, портфель и инструмент родителя.
	/// </summary>
	public class ChildStrategyList : SynchronizedList<Strategy>
	{
		private readonly Strategy _parent;

		internal ChildStrategyList(Strategy parent)
		{
			_parent = parent;
		}

		/// <summary>
		/// Событие перед добавлением дочерней стратегии.
		/// </summary>
		public event Action<Strategy> Adding;
		/// <summary>
		/// Событие добавления дочерней стратегии.
		/// </summary>
		public event Action<Strategy> Added;
		/// <summary>
		/// Событие удаления дочерней стратегии.
		/// </summary>
		public event Action<Strategy> Removed;
		/// <summary>
		/// Событие очистки списка дочерних стратегий.
		/// </summary>
		public event Action Cleared;

		/// <summary>
		/// Вызывается перед добавлением: сообщает о нем, назначает стратегии родителя и передает ей шлюз, портфель и инструмент родителя.
		/// </summary>
		/// <param name="item">Добавляемая стратегия.</param>
		protected override void OnAdding(Strategy item)
		{
			Adding.SafeInvoke(item);
			item.Parent = _parent;
			item.InheritFrom(_parent);
			base.OnAdding(item);
		}

		/// <summary>
		/// Вызывается после добавления стратегии.
		/// </summary>
		/// <param name="item">Добавленная стратегия.</param>
		protected override void OnAdded(Strategy item)
		{
			base.OnAdded(item);
			Added.SafeInvoke(item);
		}

		/// <summary>
		/// Вызывается при удалении стратегии.
		/// </summary>
		/// <param name="item">Удаляемая стратегия.</param>
		protected override void OnRemoving(Strategy item)
		{
			base.OnRemoving(item);
			Removed.SafeInvoke(item);
		}

		/// <summary>
		/// Вызывается при очистке списка.
		/// </summary>
		protected override void OnClearing()
		{
			base.OnClearing();
			Cleared.SafeInvoke();
		}
	}

	/// <summary>
	/// Торговый алгоритм, шаги которого вызывает обработчик стратегий.
	/// </summary>
	public abstract class Strategy : Disposable, INotifyPropertyChanged
	{
		private readonly SynchronizedSet<Order> _orders = new SynchronizedSet<Order>();
		private ITrader _trader;
		private string _name;
		private StrategyProcessStates _processState;
		private StrategyErrorStates _errorState;
		private DateTime? _lastTime;
		private bool _isRunning;

		/// <summary>
		/// Создать <see cref="Strategy"/>.
		/// </summary>
		protected Strategy()
		{
			Id = Guid.NewGuid();
			_name = GetType().Name;
			ChildStrategies = new ChildStrategyList(this);
			MyTrades = new SynchronizedList<MyTrade>();
			PositionManager = new StrategyPositionManager(this);
		}

		/// <summary>
		/// Событие изменения свойства.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Событие появления новой заявки стратегии.
		/// </summary>
		public event Action<Order> NewOrder;
		/// <summary>
		/// Событие изменения заявки стратегии.
		/// </summary>
		public event Action<Order> OrderChanged;
		/// <summary>
		/// Событие появления новой стоп-заявки стратегии.
		/// </summary>
		public event Action<Order> NewStopOrder;
		/// <summary>
		/// Событие изменения стоп-заявки стратегии.
		/// </summary>
		public event Action<Order> StopOrderChanged;
		/// <summary>
		/// Событие ошибки заявки стратегии.
		/// </summary>
		public event Action<OrderFail> OrderFailed;
		/// <summary>
		/// Событие ошибки стоп-заявки стратегии.
		/// </summary>
		public event Action<OrderFail> StopOrderFailed;
		/// <summary>
		/// Событие появления новых собственных сделок стратегии.
		/// </summary>
		public event Action<IEnumerable<MyTrade>> NewMyTrades;

		/// <summary>
		/// Событие, возникающее для каждого записанного в лог сообщения.
		/// </summary>
		public event Action<Strategy, StrategyErrorStates, string> Log;

		/// <summary>
		/// Уникальный идентификатор стратегии.
		/// </summary>
		public Guid Id { get; private set; }

		/// <summary>
		/// Название стратегии (по умолчанию имя ее типа).
		/// </summary>
		public string Name
		{
			get { return _name; }
			set
			{
				_name = value;
				NotifyPropertyChanged("Name");
			}
		}

		/// <summary>
		/// Шлюз для работы с торговой системой.
		/// </summary>
		public ITrader Trader
		{
			get { return _trader; }
			set
			{
				if (_trader == value)
					return;

				if (_trader != null)
					Subscribe(_trader, false);

				_trader = value;

				if (_trader != null)
					Subscribe(_trader, true);

				NotifyPropertyChanged("Trader");
			}
		}

		/// <summary>
		/// Портфель.
		/// </summary>
		public Portfolio Portfolio { get; set; }

		/// <summary>
		/// Инструмент.
		/// </summary>
		public Security Security { get; set; }

		/// <summary>
		/// Обработчик стратегий.
		/// </summary>
		public StrategyManager StrategyManager { get; set; }

		/// <summary>
		/// Стратегия, дочерней для которой является эта.
		/// </summary>
		public Strategy Parent { get; internal set; }

		/// <summary>
		/// Состояние работы стратегии.
		/// </summary>
		public StrategyProcessStates ProcessState
		{
			get { return _processState; }
			private set
			{
				_processState = value;
				NotifyPropertyChanged("ProcessState");
			}
		}

		/// <summary>
		/// Наихудшее из сообщений, записанных стратегией в лог.
		/// </summary>
		public StrategyErrorStates ErrorState
		{
			get { return _errorState; }
			private set
			{
				_errorState = value;
				NotifyPropertyChanged("ErrorState");
			}
		}

		/// <summary>
		/// Рыночное время между двумя шагами.
		/// </summary>
		public TimeSpan Interval { get; set; }

		/// <summary>
		/// Шаг делается вместе с соседними стратегиями, а не после них.
		/// </summary>
		public bool IsParallel { get; set; }

		/// <summary>
		/// Объем.
		/// </summary>
		public int Volume { get; set; }

		/// <summary>
		/// Дочерние стратегии.
		/// </summary>
		public ChildStrategyList ChildStrategies { get; private set; }

		/// <summary>
		/// Собственные сделки стратегии.
		/// </summary>
		public SynchronizedList<MyTrade> MyTrades { get; private set; }

		/// <summary>
		/// Заявки стратегии, включая заявки ее дочерних стратегий.
		/// </summary>
		public IEnumerable<Order> Orders
		{
			get { return _orders.ToArray(); }
		}

		/// <summary>
		/// Позиция по сделкам стратегии, включая сделки дочерних стратегий, считая с момента ее создания.
		/// </summary>
		public IPositionManager PositionManager { get; private set; }

		/// <summary>
		/// Попросить стратегию завершиться; она останавливается, когда этого потребует ее шаг.
		/// </summary>
		public virtual void Stop()
		{
			if (ProcessState == StrategyProcessStates.Runned)
				ProcessState = StrategyProcessStates.Stopping;

			ChildStrategies.ForEach(c => c.Stop());
		}

		/// <summary>
		/// Остановить стратегию, дать ей последний шаг и завершить ее.
		/// </summary>
		/// <param name="time">Рыночное время.</param>
		public virtual void ForceClosePositions(DateTime time)
		{
			Stop();

			if (ProcessState != StrategyProcessStates.Stopped)
				DoTime(time);

			ChildStrategies.ForEach(c => c.ForceClosePositions(time));

			if (ProcessState != StrategyProcessStates.Stopped)
				Finish();
		}

		/// <summary>
		/// Взять у родителя шлюз, портфель и инструмент, если они не заданы, и передать их своим дочерним стратегиям.
		/// </summary>
		internal void InheritFrom(Strategy parent)
		{
			Trader = Trader ?? parent.Trader;
			Portfolio = Portfolio ?? parent.Portfolio;
			Security = Security ?? parent.Security;
			ChildStrategies.ForEach(c => c.InheritFrom(this));
		}

		/// <summary>
		/// Проверить, прошел ли <see cref="Interval"/> с последнего шага.
		/// </summary>
		/// <param name="time">Рыночное время.</param>
		public bool IsTime(DateTime time)
		{
			return _lastTime == null || time - _lastTime.Value >= Interval;
		}

		/// <summary>
		/// Сделать один шаг на рыночное время; исключение запуска или шага записывается в лог как ошибка.
		/// </summary>
		/// <param name="time">Рыночное время.</param>
		public void DoTime(DateTime time)
		{
			if (ProcessState == StrategyProcessStates.Stopped)
				return;

			_lastTime = time;

			if (!_isRunning)
			{
				_isRunning = true;

				// children added before this strategy had its trader, portfolio and security take them now
				ChildStrategies.ForEach(c => c.InheritFrom(this));

				try
				{
					OnRunning();
				}
				catch (Exception ex)
				{
					// a refused start is logged like a failed step; the next step goes on
					AddLog(StrategyErrorStates.Error, ex.Message);
					return;
				}
			}

			var children = ChildStrategies.ToArray();

			foreach (var child in children.Where(c => c.IsParallel).Concat(children.Where(c => !c.IsParallel).Take(1)))
			{
				if (child.IsTime(time))
					child.DoTime(time);
			}

			StrategyProcessResults result;

			try
			{
				result = OnProcess();
			}
			catch (Exception ex)
			{
				// a failed step is logged as an error; the next step tries again
				AddLog(StrategyErrorStates.Error, ex.Message);
				return;
			}

			if (result != StrategyProcessResults.Continue)
				Finish();
		}

		/// <summary>
		/// Проверить, пора ли делать шаг (то же, что <see cref="IsTime"/>).
		/// </summary>
		/// <param name="time">Рыночное время.</param>
		public bool ShouldProcess(DateTime time)
		{
			return IsTime(time);
		}

		/// <summary>
		/// Сделать шаг (то же, что <see cref="DoTime"/>).
		/// </summary>
		/// <param name="time">Рыночное время.</param>
		public void Process(DateTime time)
		{
			DoTime(time);
		}

		private void Finish()
		{
			ProcessState = StrategyProcessStates.Stopped;

			var parent = Parent;

			if (parent != null)
			{
				parent.ChildStrategies.Remove(this);
				parent.OnChildStopped(this);
			}
		}

		/// <summary>
		/// Шаг стратегии; результат, отличный от <see cref="StrategyProcessResults.Continue"/>, завершает ее.
		/// </summary>
		protected abstract StrategyProcessResults OnProcess();

		/// <summary>
		/// Вызывается перед первым шагом; исключение записывается в лог как ошибка, и этот шаг пропускается.
		/// </summary>
		protected virtual void OnRunning()
		{
		}

		/// <summary>
		/// Вызывается, когда дочерняя стратегия завершилась.
		/// </summary>
		/// <param name="childStrategy">Завершившаяся дочерняя стратегия.</param>
		protected virtual void OnChildStopped(Strategy childStrategy)
		{
		}

		/// <summary>
		/// Загрузить параметры стратегии.
		/// </summary>
		/// <param name="settings">Параметры.</param>
		protected internal virtual void Load(IDictionary<string, string> settings)
		{
		}

		/// <summary>
		/// Сохранить параметры стратегии.
		/// </summary>
		/// <param name="settings">Параметры.</param>
		protected internal virtual void Save(IDictionary<string, string> settings)
		{
		}

		/// <summary>
		/// Создать заявку по инструменту и портфелю стратегии.
		/// </summary>
		/// <param name="direction">Направление заявки.</param>
		/// <param name="price">Цена заявки; при 0 заявка рыночная.</param>
		/// <param name="volume">Объем заявки.</param>
		public Order CreateOrder(OrderDirections direction, double price, int volume)
		{
			return new Order
			{
				Trader = Trader,
				Security = Security,
				Portfolio = Portfolio,
				Direction = direction,
				Price = price,
				Volume = volume,
				Balance = volume,
				Type = price == 0 ? OrderTypes.Market : OrderTypes.Limit,
			};
		}

		/// <summary>
		/// Зарегистрировать заявку стратегии.
		/// </summary>
		/// <param name="order">Заявка.</param>
		public void RegisterOrder(Order order)
		{
			if (order == null)
				throw new ArgumentNullException("order");

			Track(order);
			Trader.RegisterOrder(order);
		}

		/// <summary>
		/// Перерегистрировать заявку стратегии.
		/// </summary>
		/// <param name="oldOrder">Заменяемая заявка.</param>
		/// <param name="newOrder">Новая заявка.</param>
		public void ReRegisterOrder(Order oldOrder, Order newOrder)
		{
			if (newOrder == null)
				throw new ArgumentNullException("newOrder");

			Track(newOrder);
			Trader.ReRegisterOrder(oldOrder, newOrder);
		}

		/// <summary>
		/// Перенести заявку на новые цену и объем; null, если это не удалось.
		/// </summary>
		/// <param name="order">Заявка.</param>
		/// <param name="price">Новая цена.</param>
		/// <param name="volume">Новый объем.</param>
		/// <param name="isForts">Перерегистрировать заявку, а не снять ее и зарегистрировать новую.</param>
		public Order ReRegisterOrder(Order order, Func<double> price, Func<int> volume, bool isForts)
		{
			if (order == null)
				throw new ArgumentNullException("order");

			try
			{
				if (isForts)
				{
					var newOrder = order.Clone();
					newOrder.Price = price();
					newOrder.Volume = volume();
					ReRegisterOrder(order, newOrder);
					return newOrder;
				}

				Trader.CancelOrder(order);
				var next = CreateOrder(order.Direction, price(), volume());
				RegisterOrder(next);
				return next;
			}
			catch (Exception ex)
			{
				AddLog(StrategyErrorStates.Error, ex.Message);
				return null;
			}
		}

		private void Track(Order order)
		{
			for (var s = this; s != null; s = s.Parent)
				s._orders.Add(order);

			if (order.Type == OrderTypes.Conditional)
				NewStopOrder.SafeInvoke(order);
			else
				NewOrder.SafeInvoke(order);
		}

		/// <summary>
		/// Записать в лог форматированное сообщение и запомнить наихудшее состояние.
		/// </summary>
		/// <param name="state">Состояние сообщения.</param>
		/// <param name="message">Сообщение или строка формата.</param>
		/// <param name="args">Аргументы формата.</param>
		public void AddLog(StrategyErrorStates state, string message, params object[] args)
		{
			if (state > ErrorState)
				ErrorState = state;

			Log?.Invoke(this, state, args == null || args.Length == 0 ? message : message.Put(args));
		}

		/// <summary>
		/// Вызвать событие <see cref="PropertyChanged"/>.
		/// </summary>
		/// <param name="propertyName">Название свойства.</param>
		public void NotifyPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		private void Subscribe(ITrader trader, bool add)
		{
			if (add)
			{
				trader.OrdersChanged += OnOrdersChanged;
				trader.StopOrdersChanged += OnStopOrdersChanged;
				trader.OrdersFailed += OnOrdersFailed;
				trader.StopOrdersFailed += OnStopOrdersFailed;
				trader.NewMyTrades += OnNewMyTrades;
			}
			else
			{
				trader.OrdersChanged -= OnOrdersChanged;
				trader.StopOrdersChanged -= OnStopOrdersChanged;
				trader.OrdersFailed -= OnOrdersFailed;
				trader.StopOrdersFailed -= OnStopOrdersFailed;
				trader.NewMyTrades -= OnNewMyTrades;
			}
		}

		private void OnOrdersChanged(IEnumerable<Order> orders)
		{
			orders.Where(_orders.Contains).ForEach(o => OrderChanged.SafeInvoke(o));
		}

		private void OnStopOrdersChanged(IEnumerable<Order> orders)
		{
			orders.Where(_orders.Contains).ForEach(o => StopOrderChanged.SafeInvoke(o));
		}

		private void OnOrdersFailed(IEnumerable<OrderFail> fails)
		{
			fails.Where(f => _orders.Contains(f.Order)).ForEach(f => OrderFailed.SafeInvoke(f));
		}

		private void OnStopOrdersFailed(IEnumerable<OrderFail> fails)
		{
			fails.Where(f => _orders.Contains(f.Order)).ForEach(f => StopOrderFailed.SafeInvoke(f));
		}

		private void OnNewMyTrades(IEnumerable<MyTrade> trades)
		{
			var own = trades.Where(t => _orders.Contains(t.Order)).ToArray();

			if (own.Length == 0)
				return;

			MyTrades.AddRange(own);
			NewMyTrades.SafeInvoke(own);
		}

		/// <summary>
		/// Освободить занятые ресурсы.
		/// </summary>
		protected override void DisposeManaged()
		{
			Trader = null;
			base.DisposeManaged();
		}

		/// <summary>
		/// Название стратегии.
		/// </summary>
		public override string ToString()
		{
			return Name;
		}
	}
}
