namespace Ecng.Trading.Algo
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;

	using Ecng.Collections;
	using Ecng.Common;
	using Ecng.Trading.BusinessEntities;

	using Wintellect.PowerCollections;

	/// <summary>
	/// The base of the traders: caches of the entities, order calls and the events.
	/// </summary>
	public abstract class BaseTrader : Disposable, ITrader
	{
		private readonly SynchronizedDictionary<string, Security> _securities = new SynchronizedDictionary<string, Security>();
		private readonly SynchronizedDictionary<string, Portfolio> _portfolios = new SynchronizedDictionary<string, Portfolio>();
		private readonly SynchronizedDictionary<Pair<Portfolio, Security>, Position> _positions = new SynchronizedDictionary<Pair<Portfolio, Security>, Position>();
		private readonly SynchronizedDictionary<long, Order> _orders = new SynchronizedDictionary<long, Order>();
		private readonly SynchronizedDictionary<long, Order> _ordersByTransactionId = new SynchronizedDictionary<long, Order>();
		private readonly SynchronizedDictionary<long, Trade> _trades = new SynchronizedDictionary<long, Trade>();
		private readonly SynchronizedList<Trade> _allTrades = new SynchronizedList<Trade>();
		private readonly SynchronizedDictionary<Pair<long, long>, MyTrade> _myTrades = new SynchronizedDictionary<Pair<long, long>, MyTrade>();
		private readonly SynchronizedList<OrderFail> _orderFails = new SynchronizedList<OrderFail>();
		private readonly SynchronizedDictionary<Security, MarketDepth> _depths = new SynchronizedDictionary<Security, MarketDepth>();
		private readonly SynchronizedDictionary<long, List<Tuple<Order, Action<Order, Order>>>> _derivedWaiters = new SynchronizedDictionary<long, List<Tuple<Order, Action<Order, Order>>>>();
		private readonly object _processLock = new object();
		private readonly List<Tuple<string, IList, Action<IList>>> _pending = new List<Tuple<string, IList, Action<IList>>>();

		protected BaseTrader()
		{
			TransactionIdGenerator = new IncrementTransactionIdGenerator();
			EntityFactory = new EntityFactory();
		}

		/// <summary>Gives the transaction ids of new orders.</summary>
		public TransactionIdGenerator TransactionIdGenerator { get; set; }

		/// <summary>Creates the entities the trader does not get from a factory of its caller.</summary>
		public EntityFactory EntityFactory { get; set; }

		public event Action<IEnumerable<Portfolio>> NewPortfolios;
		public event Action<IEnumerable<Portfolio>> PortfoliosChanged;
		public event Action<IEnumerable<Position>> NewPositions;
		public event Action<IEnumerable<Position>> PositionsChanged;
		public event Action<IEnumerable<Security>> NewSecurities;
		public event Action<IEnumerable<Security>> SecuritiesChanged;
		public event Action<IEnumerable<Trade>> NewTrades;
		public event Action<IEnumerable<MyTrade>> NewMyTrades;
		public event Action<IEnumerable<Order>> NewOrders;
		public event Action<IEnumerable<Order>> OrdersChanged;
		public event Action<IEnumerable<OrderFail>> OrdersFailed;
		public event Action<IEnumerable<Order>> NewStopOrders;
		public event Action<IEnumerable<Order>> StopOrdersChanged;
		public event Action<IEnumerable<OrderFail>> StopOrdersFailed;
		public event Action<IEnumerable<MarketDepth>> QuotesChanged;
		public event Action Connected;
		public event Action Disconnected;
		public event Action<Exception> ConnectionError;
		public event Action NewDataExported;
		public event Action<Exception> ProcessDataError;

		public IEnumerable<Security> Securities
		{
			get { return _securities.Values; }
		}

		public IEnumerable<Portfolio> Portfolios
		{
			get { return _portfolios.Values; }
		}

		public IEnumerable<Position> Positions
		{
			get { return _positions.Values; }
		}

		public IEnumerable<Order> Orders
		{
			get { return _orders.Values.Where(o => o.Type != OrderTypes.Conditional).ToArray(); }
		}

		public IEnumerable<Order> StopOrders
		{
			get { return _orders.Values.Where(o => o.Type == OrderTypes.Conditional).ToArray(); }
		}

		public IEnumerable<OrderFail> OrderFails
		{
			get { return _orderFails.ToArray(); }
		}

		public IEnumerable<Trade> Trades
		{
			get { return _allTrades.ToArray(); }
		}

		public IEnumerable<MyTrade> MyTrades
		{
			get { return _myTrades.Values; }
		}

		public TimeSpan MarketTimeOffset { get; set; }

		/// <summary>The exchange clock: now plus <see cref="MarketTimeOffset"/>.</summary>
		public virtual DateTime MarketTime
		{
			get { return DateTime.Now + MarketTimeOffset; }
		}

		public virtual bool IsConnected { get; protected set; }

		public bool IsExportRunning { get; protected set; }

		public void Connect()
		{
			OnConnect();
		}

		public void Disconnect()
		{
			OnDisconnect();
		}

		public void Reconnect()
		{
			Disconnect();
			Connect();
		}

		protected abstract void OnConnect();

		protected abstract void OnDisconnect();

		public virtual void StartExport()
		{
			IsExportRunning = true;
		}

		public virtual void StopExport()
		{
			IsExportRunning = false;
		}

		public virtual void ReStartExport()
		{
			StopExport();
			StartExport();
		}

		public abstract void RegisterPortfolio(Portfolio portfolio);
		public abstract void UnRegisterPortfolio(Portfolio portfolio);
		public abstract void RegisterSecurity(Security security);
		public abstract void UnRegisterSecurity(Security security);
		public abstract void RegisterQuotes(Security security);
		public abstract void UnRegisterQuotes(Security security);
		public abstract void RegisterTrades(Security security);
		public abstract void UnRegisterTrades(Security security);

		/// <summary>Checks the order, gives it a transaction id and sends it.</summary>
		public void RegisterOrder(Order order)
		{
			TraderHelper.CheckOrder(order);
			InitNewOrder(order);
			_ordersByTransactionId[order.TransactionId] = order;
			OnRegisterOrder(order);
		}

		public void ReRegisterOrder(Order oldOrder, Order newOrder)
		{
			TraderHelper.CheckOrderForCancel(oldOrder);
			TraderHelper.CheckOrder(newOrder);
			OnReRegisterOrder(oldOrder, newOrder);
			_ordersByTransactionId[newOrder.TransactionId] = newOrder;
		}

		public Order ReRegisterOrder(Order oldOrder, double price, int volume)
		{
			TraderHelper.CheckOrderForCancel(oldOrder);
			var newOrder = oldOrder.Clone();
			newOrder.Price = price;
			newOrder.Volume = volume;
			ReRegisterOrder(oldOrder, newOrder);
			return newOrder;
		}

		public void CancelOrder(Order order)
		{
			TraderHelper.CheckOrderForCancel(order);
			OnCancelOrder(order);
		}

		public virtual void CancelOrders(bool? isStopOrder = null, Portfolio portfolio = null, OrderDirections? direction = null, string classCode = null, Security security = null)
		{
			TraderHelper.CancelOrders(this, _orders.Values, isStopOrder, portfolio, direction, classCode, security);
		}

		protected abstract void OnRegisterOrder(Order order);

		protected abstract void OnCancelOrder(Order order);

		/// <summary>By default cancels the old order and registers the new one.</summary>
		protected virtual void OnReRegisterOrder(Order oldOrder, Order newOrder)
		{
			CancelOrder(oldOrder);
			InitNewOrder(newOrder);
			OnRegisterOrder(newOrder);
		}

		/// <summary>Makes a new order ready to be sent.</summary>
		protected void InitNewOrder(Order order)
		{
			order.TransactionId = TransactionIdGenerator.GetNextId();
			order.Trader = this;
			order.State = OrderStates.None;
			order.Balance = order.Volume;
			order.InitializationTime = MarketTime;

			if (order.ExtensionInfo == null)
				order.ExtensionInfo = new Dictionary<object, object>();
		}

		public Position GetPosition(Portfolio portfolio, Security security)
		{
			return GetPosition(portfolio, security, p => { });
		}

		public MarketDepth GetMarketDepth(Security security)
		{
			if (security == null)
				throw new ArgumentNullException("security");

			return _depths.SafeAdd(security, s => new MarketDepth(s));
		}

		public Security GetSecurity(string id)
		{
			return GetSecurity(id, s => { });
		}

		public Security GetSecurity(string id, Action<Security> change)
		{
			return GetSecurity(id, key => new Security { Id = key }, change);
		}

		public Security GetSecurity(string id, Func<string, Security> create, Action<Security> change)
		{
			return GetEntity(_securities, id, create, change, s => s.Trader = this, "NewSecurities", () => NewSecurities, "SecuritiesChanged", () => SecuritiesChanged);
		}

		public Portfolio GetPortfolio(string name)
		{
			return GetPortfolio(name, p => { });
		}

		public Portfolio GetPortfolio(string name, Action<Portfolio> change)
		{
			return GetPortfolio(name, key => new Portfolio { Name = key }, change);
		}

		public Portfolio GetPortfolio(string name, Func<string, Portfolio> create, Action<Portfolio> change)
		{
			return GetEntity(_portfolios, name, create, change, p => p.Trader = this, "NewPortfolios", () => NewPortfolios, "PortfoliosChanged", () => PortfoliosChanged);
		}

		public Position GetPosition(Portfolio portfolio, Security security, Action<Position> change)
		{
			if (portfolio == null)
				throw new ArgumentNullException("portfolio");

			if (security == null)
				throw new ArgumentNullException("security");

			return GetEntity(_positions, new Pair<Portfolio, Security>(portfolio, security), key => new Position { Portfolio = key.First, Security = key.Second }, change, p => { }, "NewPositions", () => NewPositions, "PositionsChanged", () => PositionsChanged);
		}

		/// <summary>Finds or creates the order of an id; a new one is announced, a known one changed.</summary>
		public Order GetOrder(long id, Func<long, Order> create, Action<Order> change)
		{
			var isNew = false;
			var order = _orders.SafeAdd(id, key =>
			{
				isNew = true;
				var o = create(key);
				o.Id = key;

				if (o.Trader == null)
					o.Trader = this;

				return o;
			});

			change(order);

			if (isNew)
			{
				if (order.Type == OrderTypes.Conditional)
					Raise("NewStopOrders", () => NewStopOrders, order);
				else
					Raise("NewOrders", () => NewOrders, order);

				var waiters = _derivedWaiters.TryGetValue(id);

				if (waiters != null)
				{
					_derivedWaiters.Remove(id);
					waiters.ForEach(w => w.Item2(w.Item1, order));
				}
			}
			else
				RaiseOrderChanged(order);

			return order;
		}

		public Order GetOrderByTransactionId(long transactionId)
		{
			return _ordersByTransactionId.TryGetValue(transactionId);
		}

		/// <summary>Links an order to the order of an id, now or when that order appears; returns that order when it is known, else null.</summary>
		public Order GetDerivedOrder(long id, Order order, Action<Order, Order> link)
		{
			var derived = _orders.TryGetValue(id);

			if (derived != null)
				link(order, derived);
			else
				_derivedWaiters.SyncDo(d => d.SafeAdd(id).Add(Tuple.Create(order, link)));

			return derived;
		}

		/// <summary>Finds or creates the trade of an id; a new one is announced.</summary>
		public Trade GetTrade(long id, Func<long, Trade> create)
		{
			var isNew = false;
			var trade = _trades.SafeAdd(id, key =>
			{
				isNew = true;
				var t = create(key);
				t.Id = key;
				return t;
			});

			if (isNew)
				RaiseNewTrades(new[] { trade });

			return trade;
		}

		/// <summary>Binds a trade to the known order of an id and announces the own trade.</summary>
		public MyTrade GetMyTrade(long tradeId, long orderId, Func<long, Trade> create, Action<Trade> change)
		{
			var order = _orders.TryGetValue(orderId);

			if (order == null)
				throw new ArgumentOutOfRangeException("orderId", orderId, "Unknown order.");

			var isNew = false;
			var myTrade = _myTrades.SafeAdd(new Pair<long, long>(tradeId, orderId), key =>
			{
				isNew = true;
				var trade = create(tradeId);
				trade.Id = tradeId;
				return new MyTrade { Order = order, Trade = trade };
			});

			change(myTrade.Trade);

			if (isNew)
				Raise("NewMyTrades", () => NewMyTrades, myTrade);

			return myTrade;
		}

		/// <summary>
		/// Runs the action; the events it raises are gathered per kind and raised once when it returns.
		/// </summary>
		public void ProcessEvents(Action action)
		{
			if (action == null)
				throw new ArgumentNullException("action");

			Tuple<string, IList, Action<IList>>[] pending;

			lock (_processLock)
			{
				try
				{
					action();
				}
				finally
				{
					pending = _pending.ToArray();
					_pending.Clear();
				}
			}

			pending.ForEach(p => p.Item3(p.Item2));
		}

		private TEntity GetEntity<TKey, TEntity>(SynchronizedDictionary<TKey, TEntity> cache, TKey key, Func<TKey, TEntity> create, Action<TEntity> change, Action<TEntity> init, string newName, Func<Action<IEnumerable<TEntity>>> newEvent, string changedName, Func<Action<IEnumerable<TEntity>>> changedEvent)
		{
			if (create == null)
				throw new ArgumentNullException("create");

			if (change == null)
				throw new ArgumentNullException("change");

			var isNew = false;
			var entity = cache.SafeAdd(key, k =>
			{
				isNew = true;
				var e = create(k);
				init(e);
				return e;
			});

			change(entity);
			Raise(isNew ? newName : changedName, isNew ? newEvent : changedEvent, entity);
			return entity;
		}

		private void Raise<T>(string name, Func<Action<IEnumerable<T>>> handler, params T[] items)
		{
			Raise(name, handler, (IEnumerable<T>)items);
		}

		private void Raise<T>(string name, Func<Action<IEnumerable<T>>> handler, IEnumerable<T> items)
		{
			var batch = items.ToArray();

			if (batch.Length == 0)
				return;

			if (Monitor.IsEntered(_processLock))
			{
				var entry = _pending.FirstOrDefault(p => p.Item1 == name);

				if (entry == null)
					_pending.Add(entry = Tuple.Create<string, IList, Action<IList>>(name, new List<T>(), list => handler().SafeInvoke(list.Cast<T>().ToArray())));

				foreach (var item in batch)
					entry.Item2.Add(item);
			}
			else
				handler().SafeInvoke(batch);
		}

		protected void RaiseConnected()
		{
			Connected.SafeInvoke();
		}

		protected void RaiseDisconnected()
		{
			Disconnected.SafeInvoke();
		}

		protected void RaiseConnectionError(Exception error)
		{
			ConnectionError.SafeInvoke(error);
		}

		protected void RaiseProcessDataError(Exception error)
		{
			ProcessDataError.SafeInvoke(error);
		}

		protected void RaiseNewDataExported()
		{
			NewDataExported.SafeInvoke();
		}

		protected void RaiseNewTrades(IEnumerable<Trade> trades)
		{
			var batch = trades.ToArray();
			_allTrades.AddRange(batch);
			Raise("NewTrades", () => NewTrades, batch);
		}

		protected void RaiseQuotesChanged(IEnumerable<MarketDepth> depths)
		{
			Raise("QuotesChanged", () => QuotesChanged, depths);
		}

		protected void RaiseSecuritiesChanged(IEnumerable<Security> securities)
		{
			Raise("SecuritiesChanged", () => SecuritiesChanged, securities);
		}

		protected void RaiseOrdersChanged(IEnumerable<Order> orders)
		{
			Raise("OrdersChanged", () => OrdersChanged, orders);
		}

		protected void RaiseOrdersFailed(IEnumerable<OrderFail> fails)
		{
			var batch = fails.ToArray();
			_orderFails.AddRange(batch);
			Raise("OrdersFailed", () => OrdersFailed, batch);
		}

		protected void RaiseStopOrdersChanged(IEnumerable<Order> orders)
		{
			Raise("StopOrdersChanged", () => StopOrdersChanged, orders);
		}

		protected void RaiseStopOrdersFailed(IEnumerable<OrderFail> fails)
		{
			var batch = fails.ToArray();
			_orderFails.AddRange(batch);
			Raise("StopOrdersFailed", () => StopOrdersFailed, batch);
		}

		/// <summary>Announces a change of an order or a stop order.</summary>
		protected void RaiseOrderChanged(Order order)
		{
			if (order.Type == OrderTypes.Conditional)
				RaiseStopOrdersChanged(new[] { order });
			else
				RaiseOrdersChanged(new[] { order });
		}

		/// <summary>Marks the order failed and announces the fail.</summary>
		protected void RaiseOrderFailed(Order order, Exception error)
		{
			order.State = OrderStates.Failed;
			var fail = new OrderFail { Order = order, Error = error };

			if (order.Type == OrderTypes.Conditional)
				RaiseStopOrdersFailed(new[] { fail });
			else
				RaiseOrdersFailed(new[] { fail });
		}
	}

	/// <summary>
	/// Creates orders and trades of a trader.
	/// </summary>
	public class EntityFactory
	{
		public virtual Order CreateOrder(long id)
		{
			return new Order { Id = id };
		}

		public virtual Trade CreateTrade(long id)
		{
			return new Trade { Id = id };
		}
	}

	/// <summary>
	/// Gives transaction ids.
	/// </summary>
	public abstract class TransactionIdGenerator
	{
		public abstract long GetNextId();
	}

	/// <summary>
	/// Message keys of the library.
	/// </summary>
	public static class LocalizedStrings
	{
		public static readonly string MinStepZero = "MinStepZero";
	}
}
