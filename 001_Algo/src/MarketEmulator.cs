/*
 * Emulates an exchange for testing. Submitted orders are queued with their arrival time. Each
 * batch of order books passed to UpdateMarketDepths triggers a pass over that queue, which
 * activates orders once the configured latency has passed, retires cancelled orders, fires stop
 * conditions and fills regular orders against the stored books. Fills consume book quotes in place
 * and become my-trades priced at the quote plus random slippage. Each pass collects its results
 * into lists and raises the events only after the whole queue has been walked, still under the
 * queue's lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ecng.Collections;
using Ecng.Common;
using Ecng.Trading.Algo;
using Ecng.Trading.Algo.Testing;
using Ecng.Trading.BusinessEntities;

/// <summary>
/// Тестовый эмулятор рынка.
/// </summary>
internal sealed class MarketEmulator
{
	/// <summary>
	/// Supplies the market time stamped on activated orders, cancellations and trades.
	/// </summary>
	private readonly ITrader _trader;
	/// <summary>
	/// Latest book per security. Each update replaces the previous book, and fills then reduce the
	/// stored book's quotes in place.
	/// </summary>
	private readonly SynchronizedDictionary<Security, MarketDepth> _depths = new SynchronizedDictionary<Security, MarketDepth>();

	/// <summary>
	/// Subscribed through the paired Add/Remove methods and raised via SafeInvoke, from Process or,
	/// for failures, from SubmitOrder.
	/// </summary>
	private event Action<IEnumerable<Order>> _newOrders;
	private event Action<IEnumerable<Order>> _ordersChanged;
	private event Action<IEnumerable<OrderFail>> _ordersFailed;
	private event Action<IEnumerable<Order>> _newStopOrders;
	private event Action<IEnumerable<Order>> _stopOrdersChanged;
	private event Action<IEnumerable<OrderFail>> _ordersStopFailed;
	private event Action<IEnumerable<MyTrade>> _newMyTrades;

	private MarketEmulatorSettings _settings;

	/// <summary>
	/// Orders still being worked, mapped to the wall-clock time they were queued, which drives the
	/// latency check. Entries are added on submit and on stop activation, and removed when
	/// cancelled, fully filled or triggered.
	/// </summary>
	private readonly SynchronizedDictionary<Order, DateTime> _orders = new SynchronizedDictionary<Order, DateTime>();
	private readonly SynchronizedList<OrderFail> _failedOrders = new SynchronizedList<OrderFail>(10);
	/// <summary>
	/// Every order that has been activated, kept after it leaves _orders. Stop-order queries also
	/// read it.
	/// </summary>
	private readonly SynchronizedList<Order> _allOrders = new SynchronizedList<Order>(1000);
	/// <summary>
	/// Every fill created, in creation order. GetTrades projects these to their underlying trades.
	/// </summary>
	private readonly SynchronizedList<MyTrade> _allMyTrades = new SynchronizedList<MyTrade>(10000);

	/// <summary>
	/// Создать <see cref="MarketEmulator"/>.
	/// </summary>
	/// <param name="trader">Трейдер.</param>
	public MarketEmulator(ITrader trader)
	{
		if (trader == null)
			throw new ArgumentNullException(StringPool.ResolveString(1215169359));

		_trader = trader;
		_settings = new MarketEmulatorSettings();
	}

	/// <summary>
	/// Настройки для эмулятора <see cref="MarketEmulator"/>.
	/// </summary>
	public MarketEmulatorSettings GetSettings()
	{
		return _settings;
	}

	/// <summary>
	/// Все неудачные заявки.
	/// </summary>
	public IEnumerable<OrderFail> GetOrderFails()
	{
		// The snapshot is taken under the list lock, so callers can enumerate it while the
		// emulator keeps appending.
		return _failedOrders.SyncGet(c => c.ToArray());
	}

	/// <summary>
	/// Все заявки.
	/// </summary>
	public IEnumerable<Order> GetOrders()
	{
		return _allOrders.SyncGet(c => c.ToArray());
	}

	/// <summary>
	/// Все стоп-заявки.
	/// </summary>
	public IEnumerable<Order> GetStopOrders()
	{
		// Stop orders are told apart from other activated orders only by the Conditional type.
		return _allOrders.SyncGet(c => c.Where(o => o.Type == OrderTypes.Conditional).ToArray());
	}

	/// <summary>
	/// Все мои сделки.
	/// </summary>
	public IEnumerable<MyTrade> GetMyTrades()
	{
		return _allMyTrades.SyncGet(c => c.ToArray());
	}

	/// <summary>
	/// Все сделки.
	/// </summary>
	public IEnumerable<Trade> GetTrades()
	{
		return _allMyTrades.SyncGet(c => c.Select(t => t.Trade).ToArray());
	}

	/// <summary>
	/// Добавить обработчик успешной регистрации заявок.
	/// </summary>
	public void AddOrdersRegisteredHandler(Action<IEnumerable<Order>> handler)
	{
		_newOrders += handler;
	}

	/// <summary>
	/// Удалить обработчик успешной регистрации заявок.
	/// </summary>
	public void RemoveOrdersRegisteredHandler(Action<IEnumerable<Order>> handler)
	{
		_newOrders -= handler;
	}

	/// <summary>
	/// Добавить обработчик изменения (исполнения или отмены) заявок.
	/// </summary>
	public void AddOrdersDoneHandler(Action<IEnumerable<Order>> handler)
	{
		_ordersChanged += handler;
	}

	/// <summary>
	/// Удалить обработчик изменения (исполнения или отмены) заявок.
	/// </summary>
	public void RemoveOrdersDoneHandler(Action<IEnumerable<Order>> handler)
	{
		_ordersChanged -= handler;
	}

	/// <summary>
	/// Добавить обработчик неудачной регистрации заявок.
	/// </summary>
	public void AddOrderFailedHandler(Action<IEnumerable<OrderFail>> handler)
	{
		_ordersFailed += handler;
	}

	/// <summary>
	/// Удалить обработчик неудачной регистрации заявок.
	/// </summary>
	public void RemoveOrderFailedHandler(Action<IEnumerable<OrderFail>> handler)
	{
		_ordersFailed -= handler;
	}

	/// <summary>
	/// Добавить обработчик успешной регистрации стоп-заявок.
	/// </summary>
	public void AddStopOrdersRegisteredHandler(Action<IEnumerable<Order>> handler)
	{
		_newStopOrders += handler;
	}

	/// <summary>
	/// Удалить обработчик успешной регистрации стоп-заявок.
	/// </summary>
	public void RemoveStopOrdersRegisteredHandler(Action<IEnumerable<Order>> handler)
	{
		_newStopOrders -= handler;
	}

	/// <summary>
	/// Добавить обработчик изменения (активации или отмены) стоп-заявок.
	/// </summary>
	public void AddStopOrdersDoneHandler(Action<IEnumerable<Order>> handler)
	{
		_stopOrdersChanged += handler;
	}

	/// <summary>
	/// Удалить обработчик изменения (активации или отмены) стоп-заявок.
	/// </summary>
	public void RemoveStopOrdersDoneHandler(Action<IEnumerable<Order>> handler)
	{
		_stopOrdersChanged -= handler;
	}

	/// <summary>
	/// Добавить обработчик неудачной регистрации стоп-заявок.
	/// </summary>
	public void AddStopOrderFailedHandler(Action<IEnumerable<OrderFail>> handler)
	{
		_ordersStopFailed += handler;
	}

	/// <summary>
	/// Удалить обработчик неудачной регистрации стоп-заявок.
	/// </summary>
	public void RemoveStopOrderFailedHandler(Action<IEnumerable<OrderFail>> handler)
	{
		_ordersStopFailed -= handler;
	}

	/// <summary>
	/// Добавить обработчик новых сделок по своим заявкам.
	/// </summary>
	public void AddNewMyTradesHandler(Action<IEnumerable<MyTrade>> handler)
	{
		_newMyTrades += handler;
	}

	/// <summary>
	/// Удалить обработчик новых сделок по своим заявкам.
	/// </summary>
	public void RemoveNewMyTradesHandler(Action<IEnumerable<MyTrade>> handler)
	{
		_newMyTrades -= handler;
	}

	/// <summary>
	/// Зарегистрировать заявку.
	/// </summary>
	/// <param name="order">Заявка.</param>
	public void SubmitOrder(Order order)
	{
		if (order == null)
			throw new ArgumentNullException(StringPool.ResolveString(1215171883));

		// Failing is a percentage. With Failing = 5, a uniform draw below 0.05 rejects roughly one
		// order in twenty, and a rejected order never enters the queue.
		if (RandomGen.GetDouble() < GetSettings().Failing / 100d)
		{
			var fail = new OrderFail
			{
				Order = order,
				Error = new ArgumentException(StringPool.ResolveString(1215176392), StringPool.ResolveString(1215171883))
			};

			_failedOrders.Add(fail);
			// The failure goes to the stop-fail or the order-fail event depending on the order
			// type.
			DelegateHelper.SafeInvoke(order.Type == OrderTypes.Conditional ? _ordersStopFailed : _ordersFailed, new[] { fail });

			return;
		}

		// The order keeps its current state here, and it gets its id and active state only in a
		// later Process pass.
		_orders.Add(order, DateTime.Now);
	}

	/// <summary>
	/// Отменить заявку.
	/// </summary>
	/// <param name="order">Заявка.</param>
	public void CancelOrder(Order order)
	{
		if (order == null)
			throw new ArgumentNullException(StringPool.ResolveString(1215171883));

		// The order stays in the queue; the next Process pass reacts to the new state.
		order.State = OrderStates.Done;
	}

	/// <summary>
	/// Обработать стаканы, полученные от торгового шлюза <see cref="ITrader"/>.
	/// </summary>
	/// <param name="depths">Стаканы.</param>
	public void UpdateMarketDepths(IEnumerable<MarketDepth> depths)
	{
		if (depths == null)
			throw new ArgumentNullException(StringPool.ResolveString(1215176377));

		foreach (var depth in depths)
		{
			// A zero spread aborts the whole call, and Process does not run. Books stored earlier
			// in the same batch keep their new values.
			if (depth.BestPair.SpreadPrice == 0)
				throw new ArgumentException(StringPool.ResolveString(1215176324).Put(depth.Security), StringPool.ResolveString(1215176377));

			_depths[depth.Security] = depth;
		}

		// Processing runs only when books arrive, so an order whose latency has elapsed activates
		// on the first update after the delay.
		Process();
	}

	private void Process()
	{
		// The whole pass, including the event handlers at its end, runs while holding the queue's
		// lock.
		_orders.SyncDo(dict =>
		{
			var trades = new List<MyTrade>();

			var newOrders = new List<Order>();
			var changedOrders = new List<Order>();
			var newStopOrders = new List<Order>();
			var changedStopOrders = new List<Order>();

			// The loop iterates over a copy of the keys because it removes orders and adds
			// triggered ones. Orders added during the pass are not visited until the next pass.
			foreach (var order in dict.Keys.ToArray())
			{
				if (order.State == OrderStates.None)
				{
					// Example with a latency of 100 ms and an order queued at T: a pass at T+50 ms
					// skips it, and a pass at T+120 ms activates it. Because of the continue
					// below, activation and matching never happen in the same pass.
					if (DateTime.Now - dict[order] < GetSettings().Latency)
						continue;

					order.Id = GetSettings().orderIdGenerator.Next;
					order.State = OrderStates.Active;
					order.Time = _trader.MarketTime;

					if (order.Type == OrderTypes.Conditional)
						newStopOrders.Add(order);
					else
						newOrders.Add(order);

					_allOrders.Add(order);
					continue;
				}

				// A cancelled order gets its cancel time from market time, leaves the queue and is
				// reported as changed.
				if (order.IsCanceled())
				{
					order.CancelTime = _trader.MarketTime;
					dict.Remove(order);

					(order.Type == OrderTypes.Conditional ? changedStopOrders : changedOrders).Add(order);
					continue;
				}

				// Orders whose security has no book yet wait for a later pass.
				var depth = _depths.TryGetValue(order.Security);
				
				if (depth == null)
					continue;

				if (order.Type == OrderTypes.Conditional)
				{
					// A non-empty result means the condition fired. The stop order is done and
					// removed, and the returned orders are queued with the current time, so they
					// pass through the latency activation like submitted orders.
					var ids = order.StopCondition.TryActivate(depth);

					if (ids != null && !ids.IsEmpty())
					{
						order.State = OrderStates.Done;
						dict.Remove(order);

						foreach (var id in ids)
							dict.Add(id, DateTime.Now);

						changedStopOrders.Add(order);
					}
				}
				else
				{
					// Any order that crossed the book is reported as changed. A partial fill stays
					// queued for later passes, and only a full fill is removed.
					if (TryMatch(depth, order, trades))
					{
						if (order.State == OrderStates.Done)
							dict.Remove(order);

						changedOrders.Add(order);
					}
				}
			}

			// Events fire in a fixed order: new orders, changed orders, trades, new stop orders,
			// changed stop orders.
			if (newOrders.Count > 0)
				_newOrders.SafeInvoke(newOrders);

			if (changedOrders.Count > 0)
				_ordersChanged.SafeInvoke(changedOrders);

			if (trades.Count > 0)
				_newMyTrades.SafeInvoke(trades);

			if (newStopOrders.Count > 0)
				_newStopOrders.SafeInvoke(newStopOrders);

			if (changedStopOrders.Count > 0)
				_stopOrdersChanged.SafeInvoke(changedStopOrders);
		});
	}

	/// <summary>
	/// The order is validated first, and then it is matched against the opposite side of the book
	/// if it crosses. The method returns true whenever the order crossed, and false when it was
	/// left untouched.
	/// </summary>
	private bool TryMatch(MarketDepth depth, Order order, List<MyTrade> trades)
	{
		if (depth == null)
			throw new ArgumentNullException(StringPool.ResolveString(1215175983));

		if (order == null)
			throw new ArgumentNullException(StringPool.ResolveString(1215171883));

		if (trades == null)
			throw new ArgumentNullException(StringPool.ResolveString(1215175971));

		if (order.Volume == 0)
			throw new ArgumentException(StringPool.ResolveString(1215175986), StringPool.ResolveString(1215171883));

		if (order.Price < 0)
			throw new ArgumentException(StringPool.ResolveString(1215176131), StringPool.ResolveString(1215171883));

		if (order.Price == 0 && order.Type != OrderTypes.Market)
			throw new ArgumentException(StringPool.ResolveString(1215175790), StringPool.ResolveString(1215171883));

		if (order.State == OrderStates.Done)
			throw new ArgumentException(StringPool.ResolveString(1215175691), StringPool.ResolveString(1215171883));

		if (order.Type == OrderTypes.Conditional)
			throw new ArgumentException(StringPool.ResolveString(1215175892), StringPool.ResolveString(1215171883));

		// A buy crosses when it is a market order or its limit is at or above the best ask. Asks
		// are walked from the front until one is priced above the limit or the order is done.
		// Example: a buy limit at 101 for 15, against asks 100x10, 101x10 and 102x5, takes 10 at
		// 100 and 5 at 101, then stops at zero balance.
		if (order.Direction == OrderDirections.Buy && (order.Type == OrderTypes.Market || order.Price >= depth.BestAsk.Price))
		{
			foreach (var ask in depth.Asks)
			{
				if ((order.Type != OrderTypes.Market && ask.Price > order.Price) || Process(depth, order, ask, trades))
					break;
			}

			return true;
		}
		else if (order.Direction == OrderDirections.Sell && (order.Type == OrderTypes.Market || order.Price <= depth.BestBid.Price))
		{
			foreach (var bid in depth.Bids)
			{
				if ((order.Type != OrderTypes.Market && bid.Price < order.Price) || Process(depth, order, bid, trades))
					break;
			}

			return true;
		}

		return false;
	}

	/// <summary>
	/// Fills the order against one quote and records the resulting trade. The method returns true
	/// once the order is done, which tells the caller to stop walking the book.
	/// </summary>
	private bool Process(MarketDepth depth, Order order, Quote quote, List<MyTrade> trades)
	{
		// The fill volume is the smaller of the remaining balance and the quote volume. Example: a
		// balance of 15 against a quote of 10 fills 10, which leaves a balance of 5 and empties
		// the quote.
		var volume = Math.Min(order.Balance, quote.Volume);

		order.Balance -= volume;

		quote.Volume -= volume;
		if (quote.Volume == 0)
		{
			// An emptied quote leaves the stored book, so later orders and passes see the reduced
			// liquidity.
			depth.Remove(quote);
		}

		var myTrade = new MyTrade
		{
			Order = order,
			Trade = new Trade
			{
				Security = quote.Security,
				Id = GetSettings().tradeIdGenerator.Next,
				Time = _trader.MarketTime,
				OrderDirection = order.Direction,
				Volume = volume,
				Price = (double)((Unit)quote.Price + new Unit
				{
					// Slippage is a random fraction of the configured value and always goes
					// against the order. With a quote at 100 and an absolute slippage of 0.2, a
					// buy fills between 100 and 100.2, and a sell fills between 99.8 and 100.
					Type = GetSettings().Slippage.Type,
					Value = (order.Direction == OrderDirections.Sell ? -1 : 1) * (decimal)RandomGen.GetDouble() * (GetSettings().Slippage.Value / 1.0m)
				}),
			}
		};

		trades.Add(myTrade);
		_allMyTrades.Add(myTrade);

		// An order becomes done only when its balance reaches zero.
		if (order.Balance == 0)
		{
			order.State = OrderStates.Done;
		}

		return (order.State == OrderStates.Done);
	}
}
