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
	/// Базовый класс для шлюзов: кэши сущностей, вызовы работы с заявками и события.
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

		/// <summary>
		/// Создать <see cref="BaseTrader"/>.
		/// </summary>
		protected BaseTrader()
		{
			TransactionIdGenerator = new IncrementTransactionIdGenerator();
			EntityFactory = new EntityFactory();
		}

		/// <summary>
		/// Генератор идентификаторов транзакций для новых заявок.
		/// </summary>
		public TransactionIdGenerator TransactionIdGenerator { get; set; }

		/// <summary>
		/// Фабрика сущностей, которые шлюз не получает от фабрики вызывающего кода.
		/// </summary>
		public EntityFactory EntityFactory { get; set; }

		/// <summary>
		/// Событие появления новых портфелей.
		/// </summary>
		public event Action<IEnumerable<Portfolio>> NewPortfolios;
		/// <summary>
		/// Событие изменения портфелей.
		/// </summary>
		public event Action<IEnumerable<Portfolio>> PortfoliosChanged;
		/// <summary>
		/// Событие появления новых позиций.
		/// </summary>
		public event Action<IEnumerable<Position>> NewPositions;
		/// <summary>
		/// Событие изменения позиций.
		/// </summary>
		public event Action<IEnumerable<Position>> PositionsChanged;
		/// <summary>
		/// Событие появления новых инструментов.
		/// </summary>
		public event Action<IEnumerable<Security>> NewSecurities;
		/// <summary>
		/// Событие изменения инструментов.
		/// </summary>
		public event Action<IEnumerable<Security>> SecuritiesChanged;
		/// <summary>
		/// Событие появления новых сделок.
		/// </summary>
		public event Action<IEnumerable<Trade>> NewTrades;
		/// <summary>
		/// Событие появления новых собственных сделок.
		/// </summary>
		public event Action<IEnumerable<MyTrade>> NewMyTrades;
		/// <summary>
		/// Событие появления новых заявок.
		/// </summary>
		public event Action<IEnumerable<Order>> NewOrders;
		/// <summary>
		/// Событие изменения заявок.
		/// </summary>
		public event Action<IEnumerable<Order>> OrdersChanged;
		/// <summary>
		/// Событие ошибок заявок.
		/// </summary>
		public event Action<IEnumerable<OrderFail>> OrdersFailed;
		/// <summary>
		/// Событие появления новых стоп-заявок.
		/// </summary>
		public event Action<IEnumerable<Order>> NewStopOrders;
		/// <summary>
		/// Событие изменения стоп-заявок.
		/// </summary>
		public event Action<IEnumerable<Order>> StopOrdersChanged;
		/// <summary>
		/// Событие ошибок стоп-заявок.
		/// </summary>
		public event Action<IEnumerable<OrderFail>> StopOrdersFailed;
		/// <summary>
		/// Событие изменения стаканов.
		/// </summary>
		public event Action<IEnumerable<MarketDepth>> QuotesChanged;
		/// <summary>
		/// Событие успешного подключения.
		/// </summary>
		public event Action Connected;
		/// <summary>
		/// Событие успешного отключения.
		/// </summary>
		public event Action Disconnected;
		/// <summary>
		/// Событие ошибки подключения.
		/// </summary>
		public event Action<Exception> ConnectionError;
		/// <summary>
		/// Событие получения новых данных экспорта.
		/// </summary>
		public event Action NewDataExported;
		/// <summary>
		/// Событие ошибки обработки данных.
		/// </summary>
		public event Action<Exception> ProcessDataError;

		/// <summary>
		/// Все инструменты шлюза.
		/// </summary>
		public IEnumerable<Security> Securities
		{
			get { return _securities.Values; }
		}

		/// <summary>
		/// Все портфели шлюза.
		/// </summary>
		public IEnumerable<Portfolio> Portfolios
		{
			get { return _portfolios.Values; }
		}

		/// <summary>
		/// Все позиции шлюза.
		/// </summary>
		public IEnumerable<Position> Positions
		{
			get { return _positions.Values; }
		}

		/// <summary>
		/// Все заявки, кроме стоп-заявок.
		/// </summary>
		public IEnumerable<Order> Orders
		{
			get { return _orders.Values.Where(o => o.Type != OrderTypes.Conditional).ToArray(); }
		}

		/// <summary>
		/// Все стоп-заявки.
		/// </summary>
		public IEnumerable<Order> StopOrders
		{
			get { return _orders.Values.Where(o => o.Type == OrderTypes.Conditional).ToArray(); }
		}

		/// <summary>
		/// Все ошибки заявок и стоп-заявок.
		/// </summary>
		public IEnumerable<OrderFail> OrderFails
		{
			get { return _orderFails.ToArray(); }
		}

		/// <summary>
		/// Все сделки, полученные шлюзом.
		/// </summary>
		public IEnumerable<Trade> Trades
		{
			get { return _allTrades.ToArray(); }
		}

		/// <summary>
		/// Все собственные сделки.
		/// </summary>
		public IEnumerable<MyTrade> MyTrades
		{
			get { return _myTrades.Values; }
		}

		/// <summary>
		/// Смещение биржевого времени относительно локального.
		/// </summary>
		public TimeSpan MarketTimeOffset { get; set; }

		/// <summary>
		/// Биржевое время: текущее время плюс <see cref="MarketTimeOffset"/>.
		/// </summary>
		public virtual DateTime MarketTime
		{
			get { return DateTime.Now + MarketTimeOffset; }
		}

		/// <summary>
		/// Установлено ли подключение.
		/// </summary>
		public virtual bool IsConnected { get; protected set; }

		/// <summary>
		/// Запущен ли экспорт.
		/// </summary>
		public bool IsExportRunning { get; protected set; }

		/// <summary>
		/// Подключиться к торговой системе.
		/// </summary>
		public void Connect()
		{
			OnConnect();
		}

		/// <summary>
		/// Отключиться от торговой системы.
		/// </summary>
		public void Disconnect()
		{
			OnDisconnect();
		}

		/// <summary>
		/// Переподключиться: отключиться и подключиться снова.
		/// </summary>
		public void Reconnect()
		{
			Disconnect();
			Connect();
		}

		/// <summary>
		/// Выполнить подключение к торговой системе.
		/// </summary>
		protected abstract void OnConnect();

		/// <summary>
		/// Выполнить отключение от торговой системы.
		/// </summary>
		protected abstract void OnDisconnect();

		/// <summary>
		/// Запустить экспорт данных.
		/// </summary>
		public virtual void StartExport()
		{
			IsExportRunning = true;
		}

		/// <summary>
		/// Остановить экспорт данных.
		/// </summary>
		public virtual void StopExport()
		{
			IsExportRunning = false;
		}

		/// <summary>
		/// Перезапустить экспорт данных.
		/// </summary>
		public virtual void ReStartExport()
		{
			StopExport();
			StartExport();
		}

		/// <summary>
		/// Начать получать новую информацию по портфелю.
		/// </summary>
		public abstract void RegisterPortfolio(Portfolio portfolio);
		/// <summary>
		/// Остановить получение новой информации по портфелю.
		/// </summary>
		public abstract void UnRegisterPortfolio(Portfolio portfolio);
		/// <summary>
		/// Начать получать новую информацию по инструменту.
		/// </summary>
		public abstract void RegisterSecurity(Security security);
		/// <summary>
		/// Остановить получение новой информации по инструменту.
		/// </summary>
		public abstract void UnRegisterSecurity(Security security);
		/// <summary>
		/// Начать получать котировки (стакан) по инструменту.
		/// </summary>
		public abstract void RegisterQuotes(Security security);
		/// <summary>
		/// Остановить получение котировок по инструменту.
		/// </summary>
		public abstract void UnRegisterQuotes(Security security);
		/// <summary>
		/// Начать получать сделки по инструменту.
		/// </summary>
		public abstract void RegisterTrades(Security security);
		/// <summary>
		/// Остановить получение сделок по инструменту.
		/// </summary>
		public abstract void UnRegisterTrades(Security security);

		/// <summary>
		/// Проверить заявку, присвоить ей идентификатор транзакции и отправить её.
		/// </summary>
		public void RegisterOrder(Order order)
		{
			TraderHelper.CheckOrder(order);
			InitNewOrder(order);
			_ordersByTransactionId[order.TransactionId] = order;
			OnRegisterOrder(order);
		}

		/// <summary>
		/// Перерегистрировать заявку: проверить обе заявки и заменить старую новой.
		/// </summary>
		public void ReRegisterOrder(Order oldOrder, Order newOrder)
		{
			TraderHelper.CheckOrderForCancel(oldOrder);
			TraderHelper.CheckOrder(newOrder);
			OnReRegisterOrder(oldOrder, newOrder);
			_ordersByTransactionId[newOrder.TransactionId] = newOrder;
		}

		/// <summary>
		/// Перерегистрировать заявку копией старой с новыми ценой и объемом.
		/// </summary>
		/// <returns>Новая заявка.</returns>
		public Order ReRegisterOrder(Order oldOrder, double price, int volume)
		{
			TraderHelper.CheckOrderForCancel(oldOrder);
			var newOrder = oldOrder.Clone();
			newOrder.Price = price;
			newOrder.Volume = volume;
			ReRegisterOrder(oldOrder, newOrder);
			return newOrder;
		}

		/// <summary>
		/// Проверить и снять заявку.
		/// </summary>
		public void CancelOrder(Order order)
		{
			TraderHelper.CheckOrderForCancel(order);
			OnCancelOrder(order);
		}

		/// <summary>
		/// Снять активные заявки, подходящие под все заданные фильтры.
		/// </summary>
		public virtual void CancelOrders(bool? isStopOrder = null, Portfolio portfolio = null, OrderDirections? direction = null, string classCode = null, Security security = null)
		{
			TraderHelper.CancelOrders(this, _orders.Values, isStopOrder, portfolio, direction, classCode, security);
		}

		/// <summary>
		/// Отправить заявку в торговую систему.
		/// </summary>
		protected abstract void OnRegisterOrder(Order order);

		/// <summary>
		/// Отправить в торговую систему снятие заявки.
		/// </summary>
		protected abstract void OnCancelOrder(Order order);

		/// <summary>
		/// По умолчанию снимает старую заявку и регистрирует новую.
		/// </summary>
		protected virtual void OnReRegisterOrder(Order oldOrder, Order newOrder)
		{
			CancelOrder(oldOrder);
			InitNewOrder(newOrder);
			OnRegisterOrder(newOrder);
		}

		/// <summary>
		/// Подготовить новую заявку к отправке.
		/// </summary>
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

		/// <summary>
		/// Найти или создать позицию портфеля по инструменту.
		/// </summary>
		public Position GetPosition(Portfolio portfolio, Security security)
		{
			return GetPosition(portfolio, security, p => { });
		}

		/// <summary>
		/// Получить единственный стакан инструмента, создав его при первом обращении.
		/// </summary>
		public MarketDepth GetMarketDepth(Security security)
		{
			if (security == null)
				throw new ArgumentNullException("security");

			return _depths.SafeAdd(security, s => new MarketDepth(s));
		}

		/// <summary>
		/// Найти или создать инструмент по идентификатору.
		/// </summary>
		public Security GetSecurity(string id)
		{
			return GetSecurity(id, s => { });
		}

		/// <summary>
		/// Найти или создать инструмент по идентификатору и изменить его.
		/// </summary>
		public Security GetSecurity(string id, Action<Security> change)
		{
			return GetSecurity(id, key => new Security { Id = key }, change);
		}

		/// <summary>
		/// Найти инструмент или создать его через <paramref name="create"/>, изменить и сообщить о новом или измененном инструменте.
		/// </summary>
		public Security GetSecurity(string id, Func<string, Security> create, Action<Security> change)
		{
			return GetEntity(_securities, id, create, change, s => s.Trader = this, "NewSecurities", () => NewSecurities, "SecuritiesChanged", () => SecuritiesChanged);
		}

		/// <summary>
		/// Найти или создать портфель по названию.
		/// </summary>
		public Portfolio GetPortfolio(string name)
		{
			return GetPortfolio(name, p => { });
		}

		/// <summary>
		/// Найти или создать портфель по названию и изменить его.
		/// </summary>
		public Portfolio GetPortfolio(string name, Action<Portfolio> change)
		{
			return GetPortfolio(name, key => new Portfolio { Name = key }, change);
		}

		/// <summary>
		/// Найти портфель или создать его через <paramref name="create"/>, изменить и сообщить о новом или измененном портфеле.
		/// </summary>
		public Portfolio GetPortfolio(string name, Func<string, Portfolio> create, Action<Portfolio> change)
		{
			return GetEntity(_portfolios, name, create, change, p => p.Trader = this, "NewPortfolios", () => NewPortfolios, "PortfoliosChanged", () => PortfoliosChanged);
		}

		/// <summary>
		/// Найти или создать позицию портфеля по инструменту, изменить ее и сообщить о новой или измененной позиции.
		/// </summary>
		public Position GetPosition(Portfolio portfolio, Security security, Action<Position> change)
		{
			if (portfolio == null)
				throw new ArgumentNullException("portfolio");

			if (security == null)
				throw new ArgumentNullException("security");

			return GetEntity(_positions, new Pair<Portfolio, Security>(portfolio, security), key => new Position { Portfolio = key.First, Security = key.Second }, change, p => { }, "NewPositions", () => NewPositions, "PositionsChanged", () => PositionsChanged);
		}

		/// <summary>
		/// Найти или создать заявку по идентификатору; о новой заявке сообщается как о новой, об известной - как об измененной.
		/// </summary>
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

		/// <summary>
		/// Найти заявку по идентификатору транзакции; null, если такой заявки нет.
		/// </summary>
		public Order GetOrderByTransactionId(long transactionId)
		{
			return _ordersByTransactionId.TryGetValue(transactionId);
		}

		/// <summary>
		/// Связать заявку с заявкой указанного идентификатора сразу или когда та появится; возвращает ту заявку, если она известна, иначе null.
		/// </summary>
		public Order GetDerivedOrder(long id, Order order, Action<Order, Order> link)
		{
			var derived = _orders.TryGetValue(id);

			if (derived != null)
				link(order, derived);
			else
				_derivedWaiters.SyncDo(d => d.SafeAdd(id).Add(Tuple.Create(order, link)));

			return derived;
		}

		/// <summary>
		/// Найти или создать сделку по идентификатору; о новой сделке сообщается.
		/// </summary>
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

		/// <summary>
		/// Привязать сделку к известной заявке указанного идентификатора и сообщить о собственной сделке.
		/// </summary>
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
		/// Выполнить действие; вызванные им события собираются по видам и вызываются по одному разу после его завершения.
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

		/// <summary>
		/// Вызвать событие <see cref="Connected"/>.
		/// </summary>
		protected void RaiseConnected()
		{
			Connected.SafeInvoke();
		}

		/// <summary>
		/// Вызвать событие <see cref="Disconnected"/>.
		/// </summary>
		protected void RaiseDisconnected()
		{
			Disconnected.SafeInvoke();
		}

		/// <summary>
		/// Вызвать событие <see cref="ConnectionError"/>.
		/// </summary>
		protected void RaiseConnectionError(Exception error)
		{
			ConnectionError.SafeInvoke(error);
		}

		/// <summary>
		/// Вызвать событие <see cref="ProcessDataError"/>.
		/// </summary>
		protected void RaiseProcessDataError(Exception error)
		{
			ProcessDataError.SafeInvoke(error);
		}

		/// <summary>
		/// Вызвать событие <see cref="NewDataExported"/>.
		/// </summary>
		protected void RaiseNewDataExported()
		{
			NewDataExported.SafeInvoke();
		}

		/// <summary>
		/// Добавить сделки в <see cref="Trades"/> и вызвать событие <see cref="NewTrades"/>.
		/// </summary>
		protected void RaiseNewTrades(IEnumerable<Trade> trades)
		{
			var batch = trades.ToArray();
			_allTrades.AddRange(batch);
			Raise("NewTrades", () => NewTrades, batch);
		}

		/// <summary>
		/// Вызвать событие <see cref="QuotesChanged"/>.
		/// </summary>
		protected void RaiseQuotesChanged(IEnumerable<MarketDepth> depths)
		{
			Raise("QuotesChanged", () => QuotesChanged, depths);
		}

		/// <summary>
		/// Вызвать событие <see cref="SecuritiesChanged"/>.
		/// </summary>
		protected void RaiseSecuritiesChanged(IEnumerable<Security> securities)
		{
			Raise("SecuritiesChanged", () => SecuritiesChanged, securities);
		}

		/// <summary>
		/// Вызвать событие <see cref="OrdersChanged"/>.
		/// </summary>
		protected void RaiseOrdersChanged(IEnumerable<Order> orders)
		{
			Raise("OrdersChanged", () => OrdersChanged, orders);
		}

		/// <summary>
		/// Добавить ошибки в <see cref="OrderFails"/> и вызвать событие <see cref="OrdersFailed"/>.
		/// </summary>
		protected void RaiseOrdersFailed(IEnumerable<OrderFail> fails)
		{
			var batch = fails.ToArray();
			_orderFails.AddRange(batch);
			Raise("OrdersFailed", () => OrdersFailed, batch);
		}

		/// <summary>
		/// Вызвать событие <see cref="StopOrdersChanged"/>.
		/// </summary>
		protected void RaiseStopOrdersChanged(IEnumerable<Order> orders)
		{
			Raise("StopOrdersChanged", () => StopOrdersChanged, orders);
		}

		/// <summary>
		/// Добавить ошибки в <see cref="OrderFails"/> и вызвать событие <see cref="StopOrdersFailed"/>.
		/// </summary>
		protected void RaiseStopOrdersFailed(IEnumerable<OrderFail> fails)
		{
			var batch = fails.ToArray();
			_orderFails.AddRange(batch);
			Raise("StopOrdersFailed", () => StopOrdersFailed, batch);
		}

		/// <summary>
		/// Сообщить об изменении заявки или стоп-заявки.
		/// </summary>
		protected void RaiseOrderChanged(Order order)
		{
			if (order.Type == OrderTypes.Conditional)
				RaiseStopOrdersChanged(new[] { order });
			else
				RaiseOrdersChanged(new[] { order });
		}

		/// <summary>
		/// Пометить заявку как ошибочную и сообщить об ошибке.
		/// </summary>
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
	/// Создает заявки и сделки шлюза.
	/// </summary>
	public class EntityFactory
	{
		/// <summary>
		/// Создать заявку с указанным идентификатором.
		/// </summary>
		public virtual Order CreateOrder(long id)
		{
			return new Order { Id = id };
		}

		/// <summary>
		/// Создать сделку с указанным идентификатором.
		/// </summary>
		public virtual Trade CreateTrade(long id)
		{
			return new Trade { Id = id };
		}
	}

	/// <summary>
	/// Генератор идентификаторов транзакций.
	/// </summary>
	public abstract class TransactionIdGenerator
	{
		/// <summary>
		/// Получить следующий идентификатор.
		/// </summary>
		public abstract long GetNextId();
	}

	/// <summary>
	/// Ключи сообщений библиотеки.
	/// </summary>
	public static class LocalizedStrings
	{
		/// <summary>
		/// Ключ сообщения о нулевом шаге цены.
		/// </summary>
		public static readonly string MinStepZero = "MinStepZero";
	}
}
