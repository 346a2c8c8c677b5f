namespace Ecng.Trading.Algo.Strategies
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Ecng.Collections;
	using Ecng.Common;
	using Ecng.Trading.Algo.Candles;
	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// Методы-расширения для создания условий <see cref="ActionStrategy"/>.
	/// </summary>
	public static class ActionStrategyConditionHelper
	{
		/// <summary>
		/// State shared by all conditions of this kind. Each entry is a latched flag that the event
		/// handlers set to true and the returned condition resets to false when it reads it.
		/// Nothing in this class removes entries, so each order, token or candle stays referenced
		/// once a condition has been built for it.
		/// </summary>
		private static readonly SynchronizedDictionary<CandleToken, bool> _candlesAll = new SynchronizedDictionary<CandleToken, bool>();
		private static readonly SynchronizedDictionary<Candle, bool> _candlesChanged = new SynchronizedDictionary<Candle, bool>();
		private static readonly SynchronizedDictionary<Candle, bool> _candlesFinished = new SynchronizedDictionary<Candle, bool>();
		/// <summary>
		/// Each candle manager is subscribed once, so that a second condition on the same manager
		/// does not raise the flags twice.
		/// </summary>
		private static readonly SynchronizedSet<ICandleManager> _subscribedCandleManagers = new SynchronizedSet<ICandleManager>();

		private static readonly SynchronizedDictionary<Order, bool> _newOrderTrades = new SynchronizedDictionary<Order, bool>();
		/// <summary>
		/// Each trader is subscribed to NewMyTrades at most once. Nothing in this class
		/// unsubscribes it.
		/// </summary>
		private static readonly SynchronizedSet<ITrader> _subscribedTraders = new SynchronizedSet<ITrader>();

		/// <summary>
		/// Зарегистрирована ли заявка.
		/// </summary>
		/// <param name="order">Заявка.</param>
		/// <returns>Функция.</returns>
		public static Func<bool> Registered(this Order order)
		{
			if (order == null)
				throw new ArgumentNullException("order");

			// A Done order also counts as registered, so this is true for an order that has
			// already been filled or removed.
			return () => order.State == OrderStates.Active || order.State == OrderStates.Done;
		}

		/// <summary>
		/// Исполнилась ли заявка частично.
		/// </summary>
		/// <param name="order">Заявка.</param>
		/// <returns>Функция.</returns>
		public static Func<bool> FilledPartially(this Order order)
		{
			if (order == null)
				throw new ArgumentNullException("order");

			return () => order.IsFilledPartially();
		}

		/// <summary>
		/// Не прошла ли регистрация.
		/// </summary>
		/// <param name="order">Заявка.</param>
		/// <returns>Функция.</returns>
		public static Func<bool> Failed(this Order order)
		{
			if (order == null)
				throw new ArgumentNullException("order");

			return () => order.State == OrderStates.Failed;
		}

		/// <summary>
		/// Была ли заявка снята.
		/// </summary>
		/// <param name="order">Заявка.</param>
		/// <returns>Функция.</returns>
		public static Func<bool> Canceled(this Order order)
		{
			if (order == null)
				throw new ArgumentNullException("order");

			return () => order.IsCanceled();
		}

		/// <summary>
		/// Была ли исполнена заявка.
		/// </summary>
		/// <param name="order">Заявка.</param>
		/// <returns>Функция.</returns>
		public static Func<bool> Matched(this Order order)
		{
			if (order == null)
				throw new ArgumentNullException("order");

			return () => order.IsMatched();
		}

		/// <summary>
		/// Новые сделки по заявке.
		/// </summary>
		/// <param name="order">Заявка.</param>
		/// <returns>Функция.</returns>
		public static Func<bool> NewTrades(this Order order)
		{
			if (order == null)
				throw new ArgumentNullException("order");

			order.Trader.AddTraderIfNeeded();
			// Register the order before reading its trades, so the handler can raise the flag for
			// trades that arrive after this point.
			_newOrderTrades.SafeAdd(order);

			// The flag starts as true when the order already has trades, so the first poll reports
			// fills that happened before the condition was built.
			_newOrderTrades[order] = order.Trader.MyTrades.Filter(order).Count() > 0;

			// Reading the flag also clears it, so each batch of new trades is reported by one poll
			// only. Two conditions built on the same order share one flag, so whichever is polled
			// first consumes it.
			return () => _newOrderTrades.SyncGet(d =>
			{
				var changed = d[order];
				d[order] = false;
				return changed;
			});
		}

		private static void AddTraderIfNeeded(this ITrader trader)
		{
			if (trader == null)
				throw new ArgumentNullException("trader");

			// The check and the subscription run under the set's lock, so concurrent callers
			// cannot attach the handler twice.
			_subscribedTraders.SyncDo(d =>
			{
				if (!d.Contains(trader))
				{
					trader.NewMyTrades += trader_NewMyTrades;
					_subscribedTraders.Add(trader);
				}
			});
		}

		/// <summary>
		/// Raises the flag only for orders that already have a NewTrades condition. Trades for
		/// other orders are ignored.
		/// </summary>
		private static void trader_NewMyTrades(IEnumerable<MyTrade> trades)
		{
			foreach (var trade in trades)
			{
				var order = trade.Order;

				_newOrderTrades.SyncGet(d =>
				{
					if (_newOrderTrades.ContainsKey(order))
					{
						_newOrderTrades[order] = true;
						return true;
					}

					return false;
				});
			}
		}

		/// <summary>
		/// Стоимость портфеля меньше определенной суммы.
		/// </summary>
		/// <param name="portfolio">Портфель.</param>
		/// <param name="money">Денежная сумма.</param>
		/// <returns>Функция.</returns>
		public static Func<bool> MoneyLess(this Portfolio portfolio, double money)
		{
			if (portfolio == null)
				throw new ArgumentNullException("portfolio");

			// CurrentAmount is read on every poll, so the comparison follows the live portfolio
			// value. The comparison is strict, so a value equal to money is false.
			return () => portfolio.CurrentAmount.Value < money;
		}

		/// <summary>
		/// Стоимость портфеля больше определенной суммы.
		/// </summary>
		/// <param name="portfolio">Портфель.</param>
		/// <param name="money">Денежная сумма.</param>
		/// <returns>Функция.</returns>
		public static Func<bool> MoneyMore(this Portfolio portfolio, double money)
		{
			if (portfolio == null)
				throw new ArgumentNullException("portfolio");

			return () => portfolio.CurrentAmount.Value > money;
		}

		/// <summary>
		/// Текущая позиция меньше определенного значения.
		/// </summary>
		/// <param name="position">Позиция.</param>
		/// <param name="value">Значение.</param>
		/// <returns>Функция.</returns>
		public static Func<bool> Less(this Position position, int value)
		{
			if (position == null)
				throw new ArgumentNullException("position");
			// The comparison is strict: a position equal to value is false.
			return () => position.CurrentValue < value;
		}

		/// <summary>
		/// Текущая позиция больше определенного значения.
		/// </summary>
		/// <param name="position">Позиция.</param>
		/// <param name="value">Значение.</param>
		/// <returns>Функция.</returns>
		public static Func<bool> More(this Position position, int value)
		{
			if (position == null)
				throw new ArgumentNullException("position");
			return () => position.CurrentValue > value;
		}

		/// <summary>
		/// Лучшая цена спроса по инструменту больше заданой цены.
		/// </summary>
		/// <param name="security">Инструмент.</param>
		/// <param name="price">Заданая цена.</param>
		/// <returns>Функция.</returns>
		public static Func<bool> BestBidPriceMore(this Security security, Unit price)
		{
			return security.CheckPriceIsOk(price, () => security.BestBid.Price, false);
		}

		/// <summary>
		/// Лучшая цена спроса по инструменту меньше заданой цены.
		/// </summary>
		/// <param name="security">Инструмент.</param>
		/// <param name="price">Заданая цена.</param>
		/// <returns>Функция.</returns>
		public static Func<bool> BestBidPriceLess(this Security security, Unit price)
		{
			return security.CheckPriceIsOk(price, () => security.BestBid.Price, true);
		}

		/// <summary>
		/// Лучшая цена предложения по инструменту больше заданой цены.
		/// </summary>
		/// <param name="security">Инструмент.</param>
		/// <param name="price">Заданая цена.</param>
		/// <returns>Функция.</returns>
		public static Func<bool> BestAskPriceMore(this Security security, Unit price)
		{
			return security.CheckPriceIsOk(price, () => security.BestAsk.Price, false);
		}

		/// <summary>
		/// Лучшая цена предложения по инструменту меньше заданой цены.
		/// </summary>
		/// <param name="security">Инструмент.</param>
		/// <param name="price">Заданая цена.</param>
		/// <returns>Функция.</returns>
		public static Func<bool> BestAskPriceLess(this Security security, Unit price)
		{
			return security.CheckPriceIsOk(price, () => security.BestAsk.Price, true);
		}

		/// <summary>
		/// Цена последней сделки по инструменту больше заданой цены.
		/// </summary>
		/// <param name="security">Инструмент.</param>
		/// <param name="price">Заданая цена.</param>
		/// <returns>Функция.</returns>
		public static Func<bool> LastTradePriceMore(this Security security, Unit price)
		{
			return security.CheckPriceIsOk(price, () => security.LastTrade.Price, false);
		}

		/// <summary>
		/// Цена последней сделки по инструменту меньше заданой цены.
		/// </summary>
		/// <param name="security">Инструмент.</param>
		/// <param name="price">Заданая цена.</param>
		/// <returns>Функция.</returns>
		public static Func<bool> LastTradePriceLess(this Security security, Unit price)
		{
			return security.CheckPriceIsOk(price, () => security.LastTrade.Price, true);
		}

		private static Func<bool> CheckPriceIsOk(this Security security, Unit price, Func<double> getPrice, bool less)
		{
			if (security == null)
				throw new ArgumentNullException("security");

			if (price == null)
				throw new ArgumentNullException("price");

			if (getPrice == null)
				throw new ArgumentNullException("getPrice");

			// Zero and negative offsets are rejected here, so the price conditions throw when they
			// are built rather than when they are polled.
			if (price.Value == 0)
				throw new ArgumentException("Задана нулевая цена.", "price");

			if (price.Value < 0)
				throw new ArgumentException("Цена не может быть отрицательной.", "price");

			// The limit is fixed when the condition is built: the price read at that moment plus
			// the offset for "more", minus it for "less". For example, with a current price of 100
			// and an offset of 5, a "more" condition holds while the price is above 105 and a
			// "less" condition while it is below 95.
			var limit = (double)(less ? (Unit)getPrice() - price : (Unit)getPrice() + price);

			if (less)
				return () => getPrice() < limit;
			else
				return () => getPrice() > limit;
		}

		/// <summary>
		/// Цена закрытия больше заданной цены.
		/// </summary>
		/// <param name="candle">Свеча.</param>
		/// <param name="price">Заданная цена.</param>
		/// <returns>Функция.</returns>
		public static Func<bool> ClosePriceMore(this Candle candle, Unit price)
		{
			if (candle == null)
				throw new ArgumentNullException("candle");

			return candle.Security.CheckPriceIsOk(price, () => candle.ClosePrice, false);
		}

		/// <summary>
		/// Цена закрытия меньше заданной цены.
		/// </summary>
		/// <param name="candle">Свеча.</param>
		/// <param name="price">Заданная цена.</param>
		/// <returns>Функция.</returns>
		public static Func<bool> ClosePriceLess(this Candle candle, Unit price)
		{
			if (candle == null)
				throw new ArgumentNullException("candle");

			return candle.Security.CheckPriceIsOk(price, () => candle.ClosePrice, true);
		}

		/// <summary>
		/// Объем сделок за свечу больше заданного объема.
		/// </summary>
		/// <param name="candle">Свеча.</param>
		/// <param name="volume">Объем.</param>
		/// <returns>Функция.</returns>
		public static Func<bool> TotalVolumeMore(this Candle candle, int volume)
		{
			if (candle == null)
				throw new ArgumentNullException("candle");

			// TotalVolume is read on every poll, so this can become true while the candle is still
			// forming.
			return () => candle.TotalVolume > volume;
		}

		/// <summary>
		/// Цена закрытия текущей свечи меньше заданной цены.
		/// </summary>
		/// <param name="token">Критерий свечи.</param>
		/// <param name="price">Заданная цена.</param>
		/// <returns>Функция.</returns>
		public static Func<bool> CurrentCandleClosePriceLess(this CandleToken token, Unit price)
		{
			if (token == null)
				throw new ArgumentNullException("token");

			Candle candle = null;
			Func<bool> isLess = null;

			return () =>
			{
				// The current candle may be null, for example before the first candle of the time
				// frame exists. In that case the condition reads as false.
				candle = token.GetCurrentTimeFrameCandle();

				// The limit is taken once, from the close of the first current candle polled; each
				// poll then compares the close of the candle current at that moment. An offset that
				// is zero or negative throws at that first poll.
				if (candle != null && isLess == null)
					isLess = candle.Security.CheckPriceIsOk(price, () => candle.ClosePrice, true);

				return candle != null && isLess();
			};
		}

		/// <summary>
		/// Цена закрытия текущей свечи больше заданной цены.
		/// </summary>
		/// <param name="token">Критерий свечи.</param>
		/// <param name="price">Заданная цена.</param>
		/// <returns>Функция.</returns>
		public static Func<bool> CurrentCandleClosePriceMore(this CandleToken token, Unit price)
		{
			if (token == null)
				throw new ArgumentNullException("token");

			Candle candle = null;
			Func<bool> isMore = null;

			return () =>
			{
				candle = token.GetCurrentTimeFrameCandle();

				if (candle != null && isMore == null)
					isMore = candle.Security.CheckPriceIsOk(price, () => candle.ClosePrice, false);

				return candle != null && isMore();
			};
		}

		/// <summary>
		/// Объем сделок за свечу больше заданного объема..
		/// </summary>
		/// <param name="token">Критерий свечи.</param>
		/// <param name="volume">Объем.</param>
		/// <returns>Функция.</returns>
		public static Func<bool> CurrentCandleTotalVolumeMore(this CandleToken token, int volume)
		{
			if (token == null)
				throw new ArgumentNullException("token");

			return () =>
			{
				var candle = token.GetCurrentTimeFrameCandle();

				return candle != null && candle.TotalVolume > volume;
			};
		}

		/// <summary>
		/// Появилась ли новая свеча.
		/// </summary>
		/// <param name="token">Критерий свечи.</param>
		/// <returns>Функция.</returns>
		public static Func<bool> NewCandle(this CandleToken token)
		{
			if (token == null)
				throw new ArgumentNullException("token");

			token.Manager.AddCandleManagerIfNeeded();

			_candlesAll.SafeAdd(token);

			// This is true once after the manager reports new candles for this token, and then
			// false until the next report.
			return () => _candlesAll.SyncGet(d =>
			{
				var changed = d[token];
				d[token] = false;
				return changed;
			});
		}

		/// <summary>
		/// Изменилась ли свеча.
		/// </summary>
		/// <param name="candle">Свеча.</param>
		/// <param name="manager">Менеджер свеч.</param>
		/// <returns>Функция.</returns>
		public static Func<bool> Changed(this Candle candle, ICandleManager manager)
		{
			if (candle == null)
				throw new ArgumentNullException("candle");

			// The manager is required. A null manager throws ArgumentNullException inside
			// AddCandleManagerIfNeeded, before the candle is registered.
			manager.AddCandleManagerIfNeeded();

			_candlesChanged.SafeAdd(candle);

			// The latch is keyed by the candle instance, so only change events that carry this
			// same candle raise it.
			return () => _candlesChanged.SyncGet(d =>
			{
				var changed = d[candle];
				d[candle] = false;
				return changed;
			});
		}

		/// <summary>
		/// Сформирована ли свеча.
		/// </summary>
		/// <param name="candle">Свеча.</param>
		/// <param name="manager">Менеджер свеч.</param>
		/// <returns>Функция.</returns>
		public static Func<bool> Finished(this Candle candle, ICandleManager manager)
		{
			if (candle == null)
				throw new ArgumentNullException("candle");

			manager.AddCandleManagerIfNeeded();

			_candlesFinished.SafeAdd(candle);

			// This is true on the first poll after the candle is reported as finished, and false
			// after that.
			return () => _candlesFinished.SyncGet(d =>
			{
				var finished = d[candle];
				d[candle] = false;
				return finished;
			});
		}

		private static Candle GetCurrentTimeFrameCandle(this CandleToken token)
		{
			if (token == null)
				throw new ArgumentNullException("token");

			// Only time-frame tokens are accepted, because Arg is cast to a TimeSpan below.
			if (token.CandleType != typeof(TimeFrameCandle))
				throw new ArgumentException("Свеча не является временной ({0}).".Put(token.CandleType.Name));

			var tf = (TimeSpan)token.Arg;

			return token.Manager.GetCurrentTimeFrameCandle(token.Security, tf);
		}

		private static void AddCandleManagerIfNeeded(this ICandleManager manager)
		{
			if (manager == null)
				throw new ArgumentNullException("manager");

			// All three candle events are attached together under the lock, so every condition
			// type works on any registered manager.
			_subscribedCandleManagers.SyncDo(d =>
			{
				if (!d.Contains(manager))
				{
					manager.NewCandles += manager_NewCandles;
					manager.CandlesChanged += manager_CandlesChanged;
					manager.CandlesFinished += manager_CandlesFinished;
					d.Add(manager);
				}
			});
		}

		private static void manager_CandlesFinished(CandleToken token, IEnumerable<Candle> candles)
		{
			foreach (var candle in candles)
			{
				_candlesFinished.SyncDo(d =>
				{
					if (d.ContainsKey(candle))
						d[candle] = true;
				});
			}
		}

		private static void manager_CandlesChanged(CandleToken token, IEnumerable<Candle> candles)
		{
			foreach (var candle in candles)
			{
				_candlesChanged.SyncDo(d =>
				{
					if (d.ContainsKey(candle))
						d[candle] = true;
				});
			}
		}

		/// <summary>
		/// The flag is raised for the token as a whole; which candles arrived is not recorded.
		/// </summary>
		private static void manager_NewCandles(CandleToken token, IEnumerable<Candle> candles)
		{
			_candlesAll.SyncDo(d =>
			{
				if (d.ContainsKey(token))
					d[token] = true;
			});
		}

		/// <summary>
		/// Остановлена ли стратегия.
		/// </summary>
		/// <param name="strategy">Стратегия.</param>
		/// <returns>Функция.</returns>
		public static Func<bool> Stopped(this Strategy strategy)
		{
			if (strategy == null)
				throw new ArgumentNullException("strategy");

			return () => strategy.ProcessState == StrategyProcessStates.Stopped;
		}

		/// <summary>
		/// Есть ли ошибки у стратегии.
		/// </summary>
		/// <param name="strategy">Стратегия.</param>
		/// <returns>Функция.</returns>
		public static Func<bool> Error(this Strategy strategy)
		{
			if (strategy == null)
				throw new ArgumentNullException("strategy");

			return () => strategy.ErrorState == StrategyErrorStates.Error;
		}

		/// <summary>
		/// Есть ли предупреждения у стратегии.
		/// </summary>
		/// <param name="strategy">Стратегия.</param>
		/// <returns>Функция.</returns>
		public static Func<bool> Warning(this Strategy strategy)
		{
			if (strategy == null)
				throw new ArgumentNullException("strategy");

			return () => strategy.ErrorState == StrategyErrorStates.Warning;
		}
	}
}
