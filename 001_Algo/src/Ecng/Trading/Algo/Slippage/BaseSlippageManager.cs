/*
 * Measures order slippage against an estimated price and links re-registered orders into chains,
 * so trades of every order in a chain are priced against the first order's estimate. Each order
 * gets one SlippageEntry, created on registration, on re-registration or when OnNewOrder sees it.
 * Derived classes feed orders and trades in and list them through Orders and Trades. OnNewMyTrades
 * adds each known trade's slippage to the running Slippage total and raises SlippageChanged once
 * per batch.
 */
namespace Ecng.Trading.Algo.Slippage
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Ecng.Collections;
	using Ecng.Common;

	using Ecng.Trading.BusinessEntities;

	public abstract class BaseSlippageManager : Disposable, ISlippageManager
	{
		/// <summary>
		/// Holds one order's estimated price plus links to the order it replaced and the order that
		/// replaced it. Each link can be set only once, so a chain cannot fork or be rewired.
		/// </summary>
		private class SlippageEntry
		{
			private Order _oldOrder;
			private Order _newOrder;
			private double _estimatedPrice;

			public SlippageEntry(Order order, double estimatedPrice)
			{
				if (order == null)
					throw new ArgumentNullException("order");

				// Market orders accept any estimate, but every other order needs a positive one.
				if (order.Type != OrderTypes.Market && estimatedPrice <= 0)
					throw new ArgumentOutOfRangeException("estimatedPrice", estimatedPrice, "Цена выставляемой заявки не должна быть равна нулю.");

				SetEstimatedPrice(estimatedPrice);
			}

			public Order GetPreviousOrder()
			{
				return _oldOrder;
			}

			public void SetPreviousOrder(Order order)
			{
				if (order == null)
					throw new ArgumentNullException("order");

				if (_oldOrder != null)
					throw new ArgumentException("Для заявки {0} уже задана ссылка на старую заявку {1}.".Put(_oldOrder.Id, order.Id), "order");

				_oldOrder = order;
			}

			public Order GetNextOrder()
			{
				return _newOrder;
			}

			public void SetNextOrder(Order order)
			{
				if (order == null)
					throw new ArgumentNullException("order");

				if (_newOrder != null)
					throw new ArgumentException("Для заявки {0} уже задана ссылка на новую заявку {1}.".Put(_newOrder.Id, order.Id), "order");

				_newOrder = order;
			}

			public double GetEstimatedPrice()
			{
				return _estimatedPrice;
			}

			private void SetEstimatedPrice(double estimatedPrice)
			{
				_estimatedPrice = estimatedPrice;
			}
		}

		/// <summary>
		/// Holds one entry per Order instance and is shared by all registration paths and by the
		/// trade handler.
		/// </summary>
		private readonly SynchronizedDictionary<Order, SlippageEntry> _orderInfo = new SynchronizedDictionary<Order, SlippageEntry>();
		private System.Action _slippageChanged;
		private double _slippage;

		protected BaseSlippageManager()
		{
		}

		/// <summary>
		/// Orders are registered before trades are summed because OnNewMyTrades skips trades whose
		/// order has no entry; entries already present are kept.
		/// </summary>
		public virtual void Init()
		{
			Orders.ForEach(OnNewOrder);
			OnNewMyTrades(Trades);
		}

		public virtual double Slippage
		{
			get { return _slippage; }
			protected set { _slippage = value; }
		}

		public event Action SlippageChanged
		{
			add { _slippageChanged += value; }
			remove { _slippageChanged -= value; }
		}

		public void RegisterSlippage(Order order)
		{
			if (order == null)
				throw new ArgumentNullException("order");

			RegisterSlippage(order, order.Price);
		}

		public void RegisterSlippage(Order order, double estimatedPrice)
		{
			if (order == null)
				throw new ArgumentNullException("order");

			// Indexer assignment replaces any existing entry, dropping that order's earlier
			// estimate and chain links.
			_orderInfo[order] = new SlippageEntry(order, estimatedPrice);
		}

		public void ReRegisterSlippage(Order oldOrder, Order newOrder)
		{
			if (oldOrder == null)
				throw new ArgumentNullException("oldOrder");

			if (newOrder == null)
				throw new ArgumentNullException("newOrder");

			if (oldOrder.Security != newOrder.Security)
				throw new ArgumentException("Новая заявка для перерегистрации имеет другой инструмент (старый={0}, новый={1}).".Put(oldOrder.Security.Id, newOrder.Security.Id));

			// Missing entries are created with each order's own price as the estimate. Linking old
			// forward and new backward throws if old already has a successor or new already has a
			// predecessor.
			_orderInfo.SafeAdd(oldOrder, o => new SlippageEntry(o, o.Price)).SetNextOrder(newOrder);
			_orderInfo.SafeAdd(newOrder, o => new SlippageEntry(o, o.Price)).SetPreviousOrder(oldOrder);
		}

		/// <summary>
		/// Sums this order's trades and then, recursively, those of every later order in its chain,
		/// each priced against the chain head's estimate. Example: A with estimate 100 is
		/// re-registered as B; GetSlippage(A) adds A's trades and B's trades, all measured against
		/// 100.
		/// </summary>
		public double GetSlippage(Order order)
		{
			// получаем инфо о выставляемой заявке
			var info = GetOrderInfo(order);

			if (order.Trader == null)
				throw new ArgumentException("Не установлен коннектор трейдера.", "order");

			// перед вычислением проскальзывания берет все собственные сделки по связанной с ним цепочке
			var candidates = order.Trader.MyTrades.Filter(order);

			// суммирует проскальзывания сделок
			var slippage = candidates.Sum(t => TraderHelper.GetSlippage(t, GetEstimatedPrice(GetOriginalOrder(t.Order))));

			// проскальзывание остальных глав цепочки
			if (info.GetNextOrder() != null)
				slippage += GetSlippage(info.GetNextOrder());

			return slippage;
		}

		/// <summary>
		/// Walks the previous links back to the chain head; an order that was never re-registered
		/// is its own original.
		/// </summary>
		public Order GetOriginalOrder(Order order)
		{
			var info = GetOrderInfo(order);

			if (info.GetPreviousOrder() == null)
				return order;

			return GetOriginalOrder(info.GetPreviousOrder());
		}

		public double GetEstimatedPrice(Order order)
		{
			var info = GetOrderInfo(order);
			return info.GetEstimatedPrice();
		}

		/// <summary>
		/// The trade's order must be registered, since its chain head supplies the estimate.
		/// </summary>
		public double GetSlippage(MyTrade trade)
		{
			if (trade == null)
				throw new ArgumentNullException("trade");

			return trade.GetSlippage(GetEstimatedPrice(GetOriginalOrder(trade.Order)));
		}

		protected virtual void OnNewOrder(Order order)
		{
			if (order == null)
				throw new ArgumentNullException("order");

			_orderInfo.SafeAdd(order, o => new SlippageEntry(o, o.Price));
		}

		protected virtual void OnNewMyTrades(IEnumerable<MyTrade> trades)
		{
			if (trades == null)
				throw new ArgumentNullException("trades");

			var slippageUpdated = false;

			foreach (var trade in trades)
			{
				// Trades of orders this manager never registered are ignored rather than treated
				// as errors.
				var info = _orderInfo.TryGetValue(trade.Order);

				if (info == null)
					continue;

				var tradeSlippage = GetSlippage(trade);

				Slippage += tradeSlippage;

				slippageUpdated = true;
			}

			// Raised once per batch, and not at all when no trade matched.
			if (slippageUpdated)
				RaiseSlippageChanged();
		}

		protected void RaiseSlippageChanged()
		{
			_slippageChanged.SafeInvoke();
		}

		private SlippageEntry GetOrderInfo(Order order)
		{
			if (order == null)
				throw new ArgumentNullException("order");

			// An unregistered order throws here, and every lookup of estimate, original order or
			// slippage inherits that.
			var info = _orderInfo.TryGetValue(order);

			if (info == null)
				throw new ArgumentException("Заявка #{0} не была зарегистрирована для расчета проскальзывания.".Put(order.Id), "order");

			return info;
		}

		public abstract IEnumerable<Order> Orders { get; }
		public abstract IEnumerable<MyTrade> Trades { get; }
	}
}
