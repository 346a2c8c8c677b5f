namespace StockSharp.Algo.Strategies
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;

	using Ecng.Collections;
	using Ecng.Common;

	using StockSharp.Algo.Logging;
	using StockSharp.Algo.PnL;
	using StockSharp.Algo.Positions;
	using StockSharp.Logging;
	using StockSharp.Messages;

	/// <summary>
	/// The child strategies of a strategy.
	/// </summary>
	public interface IStrategyChildStrategyList : INotifyList<Strategy>
	{
	}

	/// <summary>
	/// A trading strategy: it registers orders through its connector, follows its own orders and
	/// trades, and runs its rules.
	/// </summary>
	public class Strategy : BaseLogReceiver, INotifyPropertyChanged
	{
		private sealed class ChildStrategyList : NotifyList<Strategy>, IStrategyChildStrategyList
		{
		}

		private sealed class StrategyRuleList : Ecng.Collections.SynchronizedCollection<StrategyRule>
		{
			private readonly Strategy _strategy;

			public StrategyRuleList(Strategy strategy)
			{
				_strategy = strategy;
			}

			protected override void OnAdding(StrategyRule item)
			{
				if (item.Strategy != null && item.Strategy != _strategy)
					throw new ArgumentException("The rule belongs to another strategy.", nameof(item));

				item.Strategy = _strategy;
			}
		}

		private readonly SynchronizedList<Order> _orders = new SynchronizedList<Order>();
		private readonly SynchronizedList<MyTrade> _myTrades = new SynchronizedList<MyTrade>();
		private Connector _connector;
		private Security _security;
		private ProcessStates _processState = ProcessStates.Stopped;
		private ErrorTypes _errorState;

		/// <summary>
		/// Initializes a new instance of the <see cref="Strategy"/>.
		/// </summary>
		public Strategy()
		{
			ChildStrategies = new ChildStrategyList();
			Rules = new StrategyRuleList(this);
			PositionManager = new StrategyPositionManager(this, false);
			PnLManager = new StrategyPnLManager(this);
		}

		/// <summary>
		/// The connector orders go through.
		/// </summary>
		public Connector Connector
		{
			get => _connector;
			set
			{
				if (_connector == value)
					return;

				if (_connector != null)
					Subscribe(_connector, false);

				_connector = value;

				if (_connector != null)
					Subscribe(_connector, true);

				TraderChanged?.Invoke();
				OnPropertyChanged(nameof(Connector));
			}
		}

		/// <summary>
		/// The security traded.
		/// </summary>
		public Security Security
		{
			get => _security;
			set
			{
				_security = value;
				SecurityChanged?.Invoke();
				OnPropertyChanged(nameof(Security));
			}
		}

		/// <summary>
		/// The portfolio traded.
		/// </summary>
		public Portfolio Portfolio { get; set; }

		/// <summary>
		/// The volume of the strategy's orders.
		/// </summary>
		public decimal Volume { get; set; }

		/// <summary>
		/// Whether the strategy is disposed once it stops.
		/// </summary>
		public bool DisposeOnStop { get; set; }

		/// <summary>
		/// The child strategies.
		/// </summary>
		public IStrategyChildStrategyList ChildStrategies { get; }

		/// <summary>
		/// The rules.
		/// </summary>
		public ICollection<StrategyRule> Rules { get; }

		/// <summary>
		/// The manager of the position.
		/// </summary>
		public IPositionManager PositionManager { get; }

		/// <summary>
		/// The manager of the profit and loss.
		/// </summary>
		public IPnLManager PnLManager { get; }

		/// <summary>
		/// The position (by own trades).
		/// </summary>
		public decimal Position => PositionManager.Position;

		/// <summary>
		/// The profit and loss.
		/// </summary>
		public decimal PnL => PnLManager.PnL;

		/// <summary>
		/// The strategy's own orders.
		/// </summary>
		public IEnumerable<Order> Orders => _orders.ToArray();

		/// <summary>
		/// The strategy's own trades.
		/// </summary>
		public IEnumerable<MyTrade> MyTrades => _myTrades.ToArray();

		/// <summary>
		/// The state of the run.
		/// </summary>
		public ProcessStates ProcessState
		{
			get => _processState;
			private set
			{
				if (_processState == value)
					return;

				_processState = value;
				ProcessStateChanged?.Invoke(this);
				OnPropertyChanged(nameof(ProcessState));
			}
		}

		/// <summary>
		/// The worst level logged so far (warning or error).
		/// </summary>
		public ErrorTypes ErrorState
		{
			get => _errorState;
			private set
			{
				if (_errorState == value)
					return;

				_errorState = value;
				OnPropertyChanged(nameof(ErrorState));
			}
		}

		/// <inheritdoc />
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raised when <see cref="ProcessState"/> changes.
		/// </summary>
		public event Action<Strategy> ProcessStateChanged;

		/// <summary>
		/// Raised when <see cref="Connector"/> changes.
		/// </summary>
		public event Action TraderChanged;

		/// <summary>
		/// Raised when <see cref="Security"/> changes.
		/// </summary>
		public event Action SecurityChanged;

		/// <summary>
		/// Raised when <see cref="Position"/> changes.
		/// </summary>
		public event Action PositionChanged
		{
			add => PositionManager.PositionChanged += value;
			remove => PositionManager.PositionChanged -= value;
		}

		/// <summary>
		/// Raised when an own order is accepted.
		/// </summary>
		public event Action<Order> OrderRegistered;

		/// <summary>
		/// Raised when an own order changes.
		/// </summary>
		public event Action<Order> OrderChanged;

		/// <summary>
		/// Raised when an own order is refused.
		/// </summary>
		public event Action<OrderFail> OrderRegisterFailed;

		/// <summary>
		/// Raised when an own stop order is accepted.
		/// </summary>
		public event Action<Order> NewStopOrder;

		/// <summary>
		/// Raised when an own stop order changes.
		/// </summary>
		public event Action<Order> StopOrderChanged;

		/// <summary>
		/// Raised when an own stop order is refused.
		/// </summary>
		public event Action<OrderFail> StopOrderFailed;

		/// <summary>
		/// Raised for each own trade, after <see cref="NewMyTrades"/>.
		/// </summary>
		public event Action<MyTrade> NewMyTrade;

		/// <summary>
		/// Raised for each batch of own trades.
		/// </summary>
		public event Action<IEnumerable<MyTrade>> NewMyTrades;

		/// <summary>
		/// Register the order through the connector as the strategy's own.
		/// </summary>
		protected internal void RegisterOrder(Order order)
		{
			if (order == null)
				throw new ArgumentNullException(nameof(order));

			if (Connector == null)
				throw new InvalidOperationException("The strategy has no connector.");

			_orders.Add(order);
			this.AddInfoLog("Register {0}", order);
			Connector.RegisterOrder(order);
		}

		/// <summary>
		/// Cancel the own orders that are active.
		/// </summary>
		protected internal void CancelActiveOrders()
		{
			foreach (var order in Orders.Where(o => o.State == OrderStates.Active))
				Connector.CancelOrder(order);
		}

		/// <summary>
		/// Start the strategy.
		/// </summary>
		public void Start()
		{
			ProcessState = ProcessStates.Started;
			OnStarted();
		}

		/// <summary>
		/// Stop the strategy: its rules are disposed.
		/// </summary>
		public void Stop()
		{
			if (ProcessState != ProcessStates.Started)
				return;

			ProcessState = ProcessStates.Stopping;

			foreach (var rule in Rules.ToArray())
			{
				Rules.Remove(rule);
				rule.Dispose();
			}

			ProcessState = ProcessStates.Stopped;
			OnStopped();

			if (DisposeOnStop)
				Dispose();
		}

		/// <summary>
		/// Called when the strategy starts.
		/// </summary>
		protected virtual void OnStarted()
		{
		}

		/// <summary>
		/// Called when the strategy has stopped.
		/// </summary>
		protected virtual void OnStopped()
		{
		}

		/// <inheritdoc />
		public override void AddLog(LogMessage message)
		{
			base.AddLog(message);

			if (message.Level == LogLevels.Error)
				ErrorState = ErrorTypes.Error;
			else if (message.Level == LogLevels.Warning && ErrorState == ErrorTypes.None)
				ErrorState = ErrorTypes.Warning;
		}

		private void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

		private void Subscribe(Connector connector, bool isSubscribe)
		{
			if (isSubscribe)
			{
				connector.NewOrders += OnNewOrders;
				connector.OrdersChanged += OnOrdersChanged;
				connector.OrdersFailed += OnOrdersFailed;
				connector.NewStopOrders += OnNewStopOrders;
				connector.StopOrdersChanged += OnStopOrdersChanged;
				connector.StopOrdersFailed += OnStopOrdersFailed;
				connector.NewMyTrades += OnNewMyTrades;
			}
			else
			{
				connector.NewOrders -= OnNewOrders;
				connector.OrdersChanged -= OnOrdersChanged;
				connector.OrdersFailed -= OnOrdersFailed;
				connector.NewStopOrders -= OnNewStopOrders;
				connector.StopOrdersChanged -= OnStopOrdersChanged;
				connector.StopOrdersFailed -= OnStopOrdersFailed;
				connector.NewMyTrades -= OnNewMyTrades;
			}
		}

		private bool IsOwn(Order order) => _orders.Contains(order);

		private void ForOwn(IEnumerable<Order> orders, Action<Order> handler)
		{
			foreach (var order in orders.Where(IsOwn))
				handler?.Invoke(order);
		}

		private void ForOwn(IEnumerable<OrderFail> fails, Action<OrderFail> handler)
		{
			foreach (var fail in fails.Where(f => IsOwn(f.Order)))
			{
				this.AddErrorLog("Order {0} failed: {1}", fail.Order.TransactionId, fail.Error?.Message);
				handler?.Invoke(fail);
			}
		}

		private void OnNewOrders(IEnumerable<Order> orders) => ForOwn(orders, OrderRegistered);

		private void OnOrdersChanged(IEnumerable<Order> orders) => ForOwn(orders, OrderChanged);

		private void OnOrdersFailed(IEnumerable<OrderFail> fails) => ForOwn(fails, OrderRegisterFailed);

		private void OnNewStopOrders(IEnumerable<Order> orders) => ForOwn(orders, NewStopOrder);

		private void OnStopOrdersChanged(IEnumerable<Order> orders) => ForOwn(orders, StopOrderChanged);

		private void OnStopOrdersFailed(IEnumerable<OrderFail> fails) => ForOwn(fails, StopOrderFailed);

		private void OnNewMyTrades(IEnumerable<MyTrade> trades)
		{
			var own = trades.Where(t => IsOwn(t.Order)).ToArray();

			if (own.Length == 0)
				return;

			_myTrades.AddRange(own);
			NewMyTrades?.Invoke(own);

			foreach (var trade in own)
				NewMyTrade?.Invoke(trade);
		}

		/// <inheritdoc />
		protected override void DisposeManaged()
		{
			Connector = null;

			foreach (var rule in Rules.ToArray())
				rule.Dispose();

			Rules.Clear();
			PnLManager.Dispose();
			PositionManager.Dispose();
			base.DisposeManaged();
		}
	}
}
