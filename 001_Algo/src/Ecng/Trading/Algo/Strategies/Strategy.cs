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

	/// <summary>What a strategy step asks for.</summary>
	public enum StrategyProcessResults
	{
		Continue,
		Stop,
		End,
	}

	/// <summary>The run state of a strategy.</summary>
	public enum StrategyProcessStates
	{
		Runned,
		Stopping,
		Stopped,
	}

	/// <summary>The worst message a strategy has logged.</summary>
	public enum StrategyErrorStates
	{
		None,
		Warning,
		Error,
	}

	/// <summary>The run state of a strategy manager.</summary>
	public enum StrategyManagerStates
	{
		Runned,
		Stopping,
		Stopped,
		Suspended,
	}

	/// <summary>When a batch of strategies ends.</summary>
	public enum BatchFinishModes
	{
		All,
		First,
		AllStrategies,
	}

	/// <summary>
	/// The children of a strategy; a child takes its parent's trader, portfolio and security.
	/// </summary>
	public class ChildStrategyList : SynchronizedList<Strategy>
	{
		private readonly Strategy _parent;

		internal ChildStrategyList(Strategy parent)
		{
			_parent = parent;
		}

		public event Action<Strategy> Adding;
		public event Action<Strategy> Added;
		public event Action<Strategy> Removed;
		public event Action Cleared;

		protected override void OnAdding(Strategy item)
		{
			Adding.SafeInvoke(item);
			item.Parent = _parent;
			item.InheritFrom(_parent);
			base.OnAdding(item);
		}

		protected override void OnAdded(Strategy item)
		{
			base.OnAdded(item);
			Added.SafeInvoke(item);
		}

		protected override void OnRemoving(Strategy item)
		{
			base.OnRemoving(item);
			Removed.SafeInvoke(item);
		}

		protected override void OnClearing()
		{
			base.OnClearing();
			Cleared.SafeInvoke();
		}
	}

	/// <summary>
	/// A trading algorithm stepped by a strategy manager.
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

		protected Strategy()
		{
			Id = Guid.NewGuid();
			_name = GetType().Name;
			ChildStrategies = new ChildStrategyList(this);
			MyTrades = new SynchronizedList<MyTrade>();
			PositionManager = new StrategyPositionManager(this);
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public event Action<Order> NewOrder;
		public event Action<Order> OrderChanged;
		public event Action<Order> NewStopOrder;
		public event Action<Order> StopOrderChanged;
		public event Action<OrderFail> OrderFailed;
		public event Action<OrderFail> StopOrderFailed;
		public event Action<IEnumerable<MyTrade>> NewMyTrades;

		/// <summary>Raised for every logged message.</summary>
		public event Action<Strategy, StrategyErrorStates, string> Log;

		public Guid Id { get; private set; }

		public string Name
		{
			get { return _name; }
			set
			{
				_name = value;
				NotifyPropertyChanged("Name");
			}
		}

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

		public Portfolio Portfolio { get; set; }

		public Security Security { get; set; }

		public StrategyManager StrategyManager { get; set; }

		/// <summary>The strategy this one is a child of.</summary>
		public Strategy Parent { get; internal set; }

		public StrategyProcessStates ProcessState
		{
			get { return _processState; }
			private set
			{
				_processState = value;
				NotifyPropertyChanged("ProcessState");
			}
		}

		public StrategyErrorStates ErrorState
		{
			get { return _errorState; }
			private set
			{
				_errorState = value;
				NotifyPropertyChanged("ErrorState");
			}
		}

		/// <summary>The market time between two steps.</summary>
		public TimeSpan Interval { get; set; }

		/// <summary>Stepped together with its siblings instead of after them.</summary>
		public bool IsParallel { get; set; }

		public int Volume { get; set; }

		public ChildStrategyList ChildStrategies { get; private set; }

		public SynchronizedList<MyTrade> MyTrades { get; private set; }

		public IEnumerable<Order> Orders
		{
			get { return _orders.ToArray(); }
		}

		/// <summary>The position of the strategy's fills, its children's included, counted from its creation.</summary>
		public IPositionManager PositionManager { get; private set; }

		/// <summary>Asks the strategy to finish; it stops when its step says so.</summary>
		public virtual void Stop()
		{
			if (ProcessState == StrategyProcessStates.Runned)
				ProcessState = StrategyProcessStates.Stopping;

			ChildStrategies.ForEach(c => c.Stop());
		}

		/// <summary>Stops the strategy, gives it one last step and ends it.</summary>
		public virtual void ForceClosePositions(DateTime time)
		{
			Stop();

			if (ProcessState != StrategyProcessStates.Stopped)
				DoTime(time);

			ChildStrategies.ForEach(c => c.ForceClosePositions(time));

			if (ProcessState != StrategyProcessStates.Stopped)
				Finish();
		}

		/// <summary>Takes the parent's trader, portfolio and security where unset, down to its own children.</summary>
		internal void InheritFrom(Strategy parent)
		{
			Trader = Trader ?? parent.Trader;
			Portfolio = Portfolio ?? parent.Portfolio;
			Security = Security ?? parent.Security;
			ChildStrategies.ForEach(c => c.InheritFrom(this));
		}

		/// <summary>Tells whether <see cref="Interval"/> has passed since the last step.</summary>
		public bool IsTime(DateTime time)
		{
			return _lastTime == null || time - _lastTime.Value >= Interval;
		}

		/// <summary>One step at the market time; an exception of the start or the step is logged as an error.</summary>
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

		public bool ShouldProcess(DateTime time)
		{
			return IsTime(time);
		}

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

		protected abstract StrategyProcessResults OnProcess();

		protected virtual void OnRunning()
		{
		}

		protected virtual void OnChildStopped(Strategy childStrategy)
		{
		}

		protected internal virtual void Load(IDictionary<string, string> settings)
		{
		}

		protected internal virtual void Save(IDictionary<string, string> settings)
		{
		}

		/// <summary>An order of the strategy's security and portfolio.</summary>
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

		public void RegisterOrder(Order order)
		{
			if (order == null)
				throw new ArgumentNullException("order");

			Track(order);
			Trader.RegisterOrder(order);
		}

		public void ReRegisterOrder(Order oldOrder, Order newOrder)
		{
			if (newOrder == null)
				throw new ArgumentNullException("newOrder");

			Track(newOrder);
			Trader.ReRegisterOrder(oldOrder, newOrder);
		}

		/// <summary>Moves the order to a new price and volume; null when that fails.</summary>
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

		/// <summary>Logs a formatted message and keeps the worst state.</summary>
		public void AddLog(StrategyErrorStates state, string message, params object[] args)
		{
			if (state > ErrorState)
				ErrorState = state;

			Log?.Invoke(this, state, args == null || args.Length == 0 ? message : message.Put(args));
		}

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

		protected override void DisposeManaged()
		{
			Trader = null;
			base.DisposeManaged();
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
