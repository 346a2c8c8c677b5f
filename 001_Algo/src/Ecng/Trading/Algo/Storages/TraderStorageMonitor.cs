#region Using Directives

using System;
using System.Collections.Generic;
using System.Threading;
using Ecng.Collections;
using Ecng.Common;
using Ecng.Trading.BusinessEntities;

using Wintellect.PowerCollections;

#endregion

namespace Ecng.Trading.Algo.Storages
{
	/// <summary>
	/// Монитор для сохранения всех получаемых торговых данных от трейдеров.
	/// </summary>
	public class TraderStorageMonitor : Disposable
	{
		/// <summary>
		/// Attaches the monitor's save handlers to each trader's events. The filter is read on
		/// every event, so a change to Filter takes effect at once without re-adding traders.
		/// </summary>
		private sealed class TraderCollectionSync : BaseCollection<ITrader>
		{
			private readonly TraderStorageMonitor _monitor;

			public TraderCollectionSync(TraderStorageMonitor monitor)
			{
				if (monitor == null)
					throw new ArgumentNullException(StringPool.ResolveString(1215180563));

				_monitor = monitor;
			}

			protected override void OnAdding(ITrader trader)
			{
				trader.NewSecurities += OnNewSecurities;
				trader.SecuritiesChanged += OnSecuritiesChanged;
				trader.NewTrades += OnNewTrades;
				trader.NewMyTrades += OnNewMyTrades;
				trader.NewOrders += OnNewOrders;
				trader.OrdersChanged += OnOrdersChanged;
				trader.OrdersFailed += OnOrdersFailed;
				// Stop orders share the plain-order handlers, so they are filtered by NewOrder,
				// OrderChanged and OrderFailed.
				trader.NewStopOrders += OnNewOrders;
				trader.StopOrdersChanged += OnOrdersChanged;
				trader.StopOrdersFailed += OnOrdersFailed;
				trader.QuotesChanged += OnQuotesChanged;
				trader.NewPortfolios += OnNewPortfolios;
				trader.PortfoliosChanged += OnPortfoliosChanged;
				trader.NewPositions += OnNewPositions;
				trader.PositionsChanged += OnPositionsChanged;

				base.OnAdding(trader);
			}

			protected override void OnRemoving(ITrader trader)
			{
				// This unsubscribe list must match the subscribe list in OnAdding, or a removed
				// trader keeps saving data through the monitor.
				trader.NewSecurities -= OnNewSecurities;
				trader.SecuritiesChanged -= OnSecuritiesChanged;
				trader.NewTrades -= OnNewTrades;
				trader.NewMyTrades -= OnNewMyTrades;
				trader.NewOrders -= OnNewOrders;
				trader.OrdersChanged -= OnOrdersChanged;
				trader.OrdersFailed -= OnOrdersFailed;
				trader.NewStopOrders -= OnNewOrders;
				trader.StopOrdersChanged -= OnOrdersChanged;
				trader.StopOrdersFailed -= OnOrdersFailed;
				trader.QuotesChanged -= OnQuotesChanged;
				trader.NewPortfolios -= OnNewPortfolios;
				trader.PortfoliosChanged -= OnPortfoliosChanged;
				trader.NewPositions -= OnNewPositions;
				trader.PositionsChanged -= OnPositionsChanged;

				base.OnRemoving(trader);
			}

			private void OnPositionsChanged(IEnumerable<Position> positions)
			{
				if (IsEnabled(TraderStorageFilters.PositionChanged))
					positions.ForEach(_monitor.SavePosition);
			}

			private void OnNewPositions(IEnumerable<Position> positions)
			{
				if (IsEnabled(TraderStorageFilters.NewPosition))
					positions.ForEach(_monitor.SavePosition);
			}

			private void OnPortfoliosChanged(IEnumerable<Portfolio> portfolios)
			{
				if (IsEnabled(TraderStorageFilters.PortfolioChanged))
					portfolios.ForEach(_monitor.SavePortfolio);
			}

			private void OnNewPortfolios(IEnumerable<Portfolio> portfolios)
			{
				if (IsEnabled(TraderStorageFilters.NewPortfolio))
					portfolios.ForEach(_monitor.SavePortfolio);
			}

			private void OnQuotesChanged(IEnumerable<MarketDepth> depths)
			{
				if (IsEnabled(TraderStorageFilters.QuotesChanged))
					depths.ForEach(_monitor.SaveQuotes);
			}

			private void OnOrdersChanged(IEnumerable<Order> orders)
			{
				if (IsEnabled(TraderStorageFilters.OrderChanged))
					orders.ForEach(_monitor.SaveOrder);
			}

			private void OnOrdersFailed(IEnumerable<OrderFail> fails)
			{
				if (IsEnabled(TraderStorageFilters.OrderFailed))
					fails.ForEach(_monitor.SaveOrderFail);
			}

			private void OnNewOrders(IEnumerable<Order> orders)
			{
				if (IsEnabled(TraderStorageFilters.NewOrder))
					orders.ForEach(_monitor.SaveOrder);
			}

			private void OnNewTrades(IEnumerable<Trade> trades)
			{
				if (IsEnabled(TraderStorageFilters.NewTrade))
					trades.ForEach(_monitor.SaveTrade);
			}

			private void OnSecuritiesChanged(IEnumerable<Security> securities)
			{
				if (IsEnabled(TraderStorageFilters.SecurityChanged))
					securities.ForEach(_monitor.SaveSecurity);
			}

			private void OnNewSecurities(IEnumerable<Security> securities)
			{
				if (IsEnabled(TraderStorageFilters.NewSecurity))
					securities.ForEach(_monitor.SaveSecurity);
			}

			private void OnNewMyTrades(IEnumerable<MyTrade> trades)
			{
				if (IsEnabled(TraderStorageFilters.NewMyTrade))
					trades.ForEach(_monitor.SaveMyTrade);
			}

			private bool IsEnabled(TraderStorageFilters filter)
			{
				// Contains tests a single flag of the combined Filter value.
				return !_monitor.IsSuspended && _monitor.Filter.Contains(filter);
			}
		}

		/// <summary>
		/// Создать монитор.
		/// </summary>
		/// <param name="storage">Хранилище.</param>
		public TraderStorageMonitor(ITradingStorage storage)
		{
			if (storage == null)
				throw new ArgumentNullException("storage");

			Storage = storage;

			// OrderFailed is left out of the default, so failed orders are not saved unless a
			// caller adds it to Filter.
			Filter = TraderStorageFilters.NewSecurity
				| TraderStorageFilters.SecurityChanged
				| TraderStorageFilters.NewOrder
				| TraderStorageFilters.OrderChanged
				| TraderStorageFilters.NewTrade
				| TraderStorageFilters.NewMyTrade
				| TraderStorageFilters.NewPosition
				| TraderStorageFilters.PositionChanged
				| TraderStorageFilters.NewPortfolio
				| TraderStorageFilters.PortfolioChanged
				| TraderStorageFilters.QuotesChanged;

			Traders = new TraderCollectionSync(this);

			MarketDepthBufferSize = 1000;
			TradeBufferSize = 100;

			// Background writer thread. It moves ticks and snapshots from the buffers to storage
			// about once a second until the monitor is disposed. IsBackground keeps it from
			// holding the process open.
			var thread = new Thread(() =>
			{
				while (!IsDisposed)
				{
					// Get with the configured size passes on data only once a buffer reaches that
					// size, so partial buffers wait for a later pass or for Flush.
					var mdBuffer = _marketDepthBuffer.Get(MarketDepthBufferSize);
					mdBuffer.ForEach(pair => Storage.SaveMarketDepths(pair.Key, pair.Value));

					var tradeBuffer = _tradeBuffer.Get(TradeBufferSize);
					tradeBuffer.ForEach(pair => Storage.SaveTrades(pair.Key, pair.Value));

					ThreadHelper.Sleep(TimeSpan.FromSeconds(1));
				}
			})
			{
				IsBackground = true,
				Name = "Monitor"
			};

			thread.Start();
		}

		/// <summary>
		/// Хранилище.
		/// </summary>
		public ITradingStorage Storage { get; private set; }

		/// <summary>
		/// Трейдеры.
		/// </summary>
		public ICollection<ITrader> Traders { get; private set; }

		/// <summary>
		/// Приостановить мониторинг.
		/// </summary>
		public bool IsSuspended { get; set; }

		/// <summary>
		/// Фильтр, с помощью которого можно указать, какие торговые данные сохранять.
		/// </summary>
		public TraderStorageFilters Filter { get; set; }

		private readonly MarketDataBuffer<MarketDepth> _marketDepthBuffer = new MarketDataBuffer<MarketDepth>();

		/// <summary>
		/// Размер буфера стаканов. После заполнения всего буфера данные будут перенесены в хранилище.
		/// </summary>
		/// <remarks>
		/// По-умолчанию размер равен 1000.
		/// </remarks>
		public int MarketDepthBufferSize { get { return _marketDepthBuffer.Size; } set { _marketDepthBuffer.Size = value; } }

		/// <summary>
		/// Фильтр стаканов по эпохе времени. Если стакан приходит чаще заданного интервала, то он заменяет предыдущий без сохранения.
		/// </summary>
		public TimeSpan MarketDepthTimeStep { get; set; }

		/// <summary>
		/// Stays at DateTime.MinValue until the first snapshot, so the first snapshot always passes
		/// the time-step check.
		/// </summary>
		private DateTime _lastMarketDepth;

		private readonly MarketDataBuffer<Trade> _tradeBuffer = new MarketDataBuffer<Trade>();

		/// <summary>
		/// Размер буфера тиков. После заполнения всего буфера данные будут перенесены в хранилище.
		/// </summary>
		/// <remarks>
		/// По-умолчанию размер равен 100.
		/// </remarks>
		public int TradeBufferSize { get { return _tradeBuffer.Size; } set { _tradeBuffer.Size = value; } }

		/// <summary>
		/// Выполнить перемещение всех торговых данных из буфера в хранилище.
		/// </summary>
		public void Flush()
		{
			// Get(0) takes everything buffered whatever the size, so nothing is left behind on
			// flush.
			_marketDepthBuffer.Get(0).ForEach(pair => Storage.SaveMarketDepths(pair.Key, pair.Value));
			_tradeBuffer.Get(0).ForEach(pair => Storage.SaveTrades(pair.Key, pair.Value));
		}

		/// <summary>
		/// Сохранить инструмент. Вызывается в случае если указан <see cref="TraderStorageFilters.NewSecurity"/> и <see cref="TraderStorageFilters.SecurityChanged"/> в поле <see cref="Filter"/>.
		/// </summary>
		/// <param name="security">Инструмент.</param>
		protected virtual void SaveSecurity(Security security)
		{
			Storage.Securities.Save(security);
		}

		/// <summary>
		/// Сохранить заявку. Вызывается в случае если указан <see cref="TraderStorageFilters.NewOrder"/> и <see cref="TraderStorageFilters.OrderChanged"/> в поле <see cref="Filter"/>.
		/// </summary>
		/// <param name="order">Заявка.</param>
		protected virtual void SaveOrder(Order order)
		{
			Storage.Orders.Save(order);
		}

		/// <summary>
		/// Сохранить неудачную попытку регистрации заявки. Вызывается в случае если указан <see cref="TraderStorageFilters.OrderFailed"/> в поле <see cref="Filter"/>.
		/// </summary>
		/// <param name="fail">Неудачная попытка регистрации заявки.</param>
		protected virtual void SaveOrderFail(OrderFail fail)
		{
			Storage.OrderFails.Save(fail);
		}

		/// <summary>
		/// Сохранить мою сделку. Вызывается в случае если указан <see cref="TraderStorageFilters.NewMyTrade"/> в поле <see cref="Filter"/>.
		/// </summary>
		/// <param name="trade">Мои сделки.</param>
		protected virtual void SaveMyTrade(MyTrade trade)
		{
			Storage.MyTrades.Save(trade);
		}

		/// <summary>
		/// Сохранить тик. Вызывается в случае если указан <see cref="TraderStorageFilters.NewTrade"/> в поле <see cref="Filter"/>.
		/// </summary>
		/// <param name="trade">Тик.</param>
		protected virtual void SaveTrade(Trade trade)
		{
			// Ticks are only buffered here. Storage.SaveTrades is called later, from the
			// background thread or from Flush.
			_tradeBuffer.Add(trade.Security, trade);
		}

		/// <summary>
		/// Сохранить стакан. Вызывается в случае если указан <see cref="TraderStorageFilters.QuotesChanged"/> в поле <see cref="Filter"/>.
		/// </summary>
		/// <param name="depth">Стакан.</param>
		protected virtual void SaveQuotes(MarketDepth depth)
		{
			// Throttle on local wall-clock time. A snapshot that comes sooner than
			// MarketDepthTimeStep after the last kept one is dropped. With the default zero step,
			// every snapshot is kept. The check spans all instruments, so a snapshot of one
			// instrument can crowd out another.
			if (DateTime.Now - _lastMarketDepth < MarketDepthTimeStep)
				return;

			_lastMarketDepth = DateTime.Now;

			// A clone is buffered because the live depth object keeps changing after the event,
			// and the buffer must hold the state at this moment.
			_marketDepthBuffer.Add(depth.Security, depth.Clone());
		}

		/// <summary>
		/// Сохранить портфель. Вызывается в случае если указан <see cref="TraderStorageFilters.NewPortfolio"/> и <see cref="TraderStorageFilters.PortfolioChanged"/> в поле <see cref="Filter"/>.
		/// </summary>
		/// <param name="portfolio">Портфель.</param>
		protected virtual void SavePortfolio(Portfolio portfolio)
		{
			Storage.Portfolios.Save(portfolio);
		}

		/// <summary>
		/// Сохранить позицию. Вызывается в случае если указан <see cref="TraderStorageFilters.NewPosition"/> и <see cref="TraderStorageFilters.PositionChanged"/> в поле <see cref="Filter"/>.
		/// </summary>
		/// <param name="position">Позиция.</param>
		protected virtual void SavePosition(Position position)
		{
			Storage.Positions.Save(position);
		}

		/// <summary>
		/// Освободить занятые ресурсы.
		/// </summary>
		protected override void DisposeManaged()
		{
			// Traders are detached first so that no new data enters the buffers. Flush then writes
			// what remains before disposal ends the background loop.
			Traders.Clear();
			Flush();
			base.DisposeManaged();
		}
	}
}
