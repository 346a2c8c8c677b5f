/*
 * Wraps a live ITrader so that securities, portfolios, positions, market data and connection state
 * come from the inner trader, while orders placed through this object go to a local MarketEmulator
 * instead. The constructor hooks forwarding handlers onto the inner trader's events and onto the
 * emulator's order and trade callbacks, so subscribers see both sources through one set of events.
 * Each quote update is re-raised and then passed to the emulator, which is how the emulator learns
 * live depths. The order, stop order, fail and trade collections merge the inner trader's lists
 * with the emulator's. Disposal detaches the same handlers.
 */
namespace Ecng.Trading.Algo.Testing
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Ecng.Common;
	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// The inner trader keeps its concrete type TInnerTrader through the Trader property, so
	/// callers can still reach members that ITrader lacks.
	/// </summary>
	public class RealTimeTestTrader<TInnerTrader> : Disposable, ITrader
		where TInnerTrader : class, ITrader
	{
		/// <summary>
		/// Created once in the constructor with this wrapper as its owner, and shared by order
		/// submission, cancellation, quote updates and the merged collections.
		/// </summary>
		private readonly MarketEmulator _marketEmulator;
		/// <summary>
		/// Transaction ids for emulated orders come from this local generator, not from the inner
		/// trader.
		/// </summary>
		private readonly TransactionIdGenerator _transactionIdGenerator = new IncrementTransactionIdGenerator();
		
		public RealTimeTestTrader(TInnerTrader trader)
		{
			// Checked before any subscription, so a null trader fails with no handlers attached.
			if (trader == null)
				throw new ArgumentNullException("trader");

			Trader = trader;

			Trader.NewSecurities += OnNewSecurities;
			Trader.SecuritiesChanged += OnSecuritiesChanged;

			Trader.NewPortfolios += OnNewPortfolios;
			Trader.PortfoliosChanged += OnPortfoliosChanged;

			Trader.NewPositions += OnNewPositions;
			Trader.PositionsChanged += OnPositionsChanged;

			Trader.NewTrades += OnNewTrades;
			Trader.NewMyTrades += OnNewMyTrades;

			Trader.NewOrders += OnNewOrders;
			Trader.OrdersChanged += OnOrdersChanged;
			Trader.OrdersFailed += OnOrdersFailed;

			Trader.NewStopOrders += OnNewStopOrders;
			Trader.StopOrdersChanged += OnStopOrdersChanged;
			Trader.StopOrdersFailed += OnStopOrdersFailed;

			Trader.QuotesChanged += OnQuotesChanged;

			Trader.Connected += OnConnected;
			Trader.Disconnected += OnDisconnected;
			Trader.ConnectionError += OnConnectionError;

			Trader.NewDataExported += OnNewDataExported;
			Trader.ProcessDataError += OnProcessDataError;

			// Created after the inner trader's events are hooked, and given the same On* handlers,
			// so emulated orders, fails and own trades reach subscribers through the same events
			// as the inner trader's.
			_marketEmulator = new MarketEmulator(this);
			_marketEmulator.AddOrdersRegisteredHandler(OnNewOrders);
			_marketEmulator.AddOrdersDoneHandler(OnOrdersChanged);
			_marketEmulator.AddOrderFailedHandler(OnOrdersFailed);
			_marketEmulator.AddStopOrdersRegisteredHandler(OnNewStopOrders);
			_marketEmulator.AddStopOrdersDoneHandler(OnStopOrdersChanged);
			_marketEmulator.AddStopOrderFailedHandler(OnStopOrdersFailed);
			_marketEmulator.AddNewMyTradesHandler(OnNewMyTrades);
		}

		public TInnerTrader Trader { get; private set; }

		/// <summary>
		/// Read from the emulator on every access rather than stored here.
		/// </summary>
		public MarketEmulatorSettings Settings
		{
			get { return _marketEmulator.GetSettings(); }
		}

		#region ITrader Members

		public event Action<IEnumerable<Portfolio>> NewPortfolios;

		/// <summary>
		/// Each On* method below just re-raises the event of the same name through SafeInvoke; the
		/// constructor attaches it and DisposeManaged detaches it.
		/// </summary>
		private void OnNewPortfolios(IEnumerable<Portfolio> portfolios)
		{
			NewPortfolios.SafeInvoke(portfolios);
		}

		public event Action<IEnumerable<Portfolio>> PortfoliosChanged;

		private void OnPortfoliosChanged(IEnumerable<Portfolio> portfolios)
		{
			PortfoliosChanged.SafeInvoke(portfolios);
		}

		public event Action<IEnumerable<Position>> NewPositions;

		private void OnNewPositions(IEnumerable<Position> positions)
		{
			NewPositions.SafeInvoke(positions);
		}

		public event Action<IEnumerable<Position>> PositionsChanged;

		private void OnPositionsChanged(IEnumerable<Position> positions)
		{
			PositionsChanged.SafeInvoke(positions);
		}

		public event Action<IEnumerable<Security>> NewSecurities;

		private void OnNewSecurities(IEnumerable<Security> securities)
		{
			NewSecurities.SafeInvoke(securities);
		}

		public event Action<IEnumerable<Security>> SecuritiesChanged;

		private void OnSecuritiesChanged(IEnumerable<Security> securities)
		{
			SecuritiesChanged.SafeInvoke(securities);
		}

		public event Action<IEnumerable<Trade>> NewTrades;

		private void OnNewTrades(IEnumerable<Trade> trades)
		{
			NewTrades.SafeInvoke(trades);
		}

		public event Action<IEnumerable<MyTrade>> NewMyTrades;

		/// <summary>
		/// Receives own trades both from the inner trader and from the emulator's new-trade
		/// callback.
		/// </summary>
		private void OnNewMyTrades(IEnumerable<MyTrade> trades)
		{
			NewMyTrades.SafeInvoke(trades);
		}

		public event Action<IEnumerable<Order>> NewOrders;

		/// <summary>
		/// Bound both to the inner trader's NewOrders and to the emulator's orders-registered
		/// callback.
		/// </summary>
		private void OnNewOrders(IEnumerable<Order> orders)
		{
			NewOrders.SafeInvoke(orders);
		}

		public event Action<IEnumerable<Order>> OrdersChanged;

		/// <summary>
		/// Also bound to the emulator's orders-done callback, so finished emulated orders are
		/// reported as changes.
		/// </summary>
		private void OnOrdersChanged(IEnumerable<Order> orders)
		{
			OrdersChanged.SafeInvoke(orders);
		}

		public event Action<IEnumerable<OrderFail>> OrdersFailed;

		private void OnOrdersFailed(IEnumerable<OrderFail> fails)
		{
			OrdersFailed.SafeInvoke(fails);
		}

		public event Action<IEnumerable<Order>> NewStopOrders;

		private void OnNewStopOrders(IEnumerable<Order> orders)
		{
			NewStopOrders.SafeInvoke(orders);
		}

		public event Action<IEnumerable<Order>> StopOrdersChanged;

		private void OnStopOrdersChanged(IEnumerable<Order> orders)
		{
			StopOrdersChanged.SafeInvoke(orders);
		}

		public event Action<IEnumerable<OrderFail>> StopOrdersFailed;

		private void OnStopOrdersFailed(IEnumerable<OrderFail> fails)
		{
			StopOrdersFailed.SafeInvoke(fails);
		}

		public event Action<IEnumerable<MarketDepth>> QuotesChanged;

		/// <summary>
		/// Subscribers are notified first and the emulator is updated after; within this class this
		/// is the only call that hands depths to the emulator, so quotes must be registered on the
		/// inner trader for emulation to follow the market.
		/// </summary>
		private void OnQuotesChanged(IEnumerable<MarketDepth> depths)
		{
			QuotesChanged.SafeInvoke(depths);
			_marketEmulator.UpdateMarketDepths(depths);
		}

		public event Action Connected;

		private void OnConnected()
		{
			Connected.SafeInvoke();
		}

		public event Action Disconnected;

		private void OnDisconnected()
		{
			Disconnected.SafeInvoke();
		}

		public event Action<Exception> ConnectionError;

		private void OnConnectionError(Exception error)
		{
			ConnectionError.SafeInvoke(error);
		}

		public event Action NewDataExported;

		private void OnNewDataExported()
		{
			NewDataExported.SafeInvoke();
		}

		public event Action<Exception> ProcessDataError;

		private void OnProcessDataError(Exception error)
		{
			ProcessDataError.SafeInvoke(error);
		}

		public IEnumerable<Security> Securities
		{
			get { return Trader.Securities; }
		}

		/// <summary>
		/// Delegated to the inner trader; RegisterOrder stamps orders with the resulting
		/// MarketTime.
		/// </summary>
		public TimeSpan MarketTimeOffset
		{
			get
			{
				return Trader.MarketTimeOffset;
			}
			set
			{
				Trader.MarketTimeOffset = value;
			}
		}

		public DateTime MarketTime
		{
			get
			{
				return Trader.MarketTime;
			}
		}

		public IEnumerable<Order> Orders
		{
			// Built fresh on each read, with the inner trader's orders first and the emulator's
			// after, and copied into an array so the result does not change later; for example, 3
			// inner and 2 emulated orders give a 5-element array.
			get { return Trader.Orders.Concat(_marketEmulator.GetOrders()).ToArray(); }
		}

		public IEnumerable<Order> StopOrders
		{
			get { return Trader.StopOrders.Concat(_marketEmulator.GetStopOrders()).ToArray(); }
		}

		public IEnumerable<OrderFail> OrderFails
		{
			get { return Trader.OrderFails.Concat(_marketEmulator.GetOrderFails()).ToArray(); }
		}

		public IEnumerable<Trade> Trades
		{
			get { return Trader.Trades.Concat(_marketEmulator.GetTrades()).ToArray(); }
		}

		public IEnumerable<MyTrade> MyTrades
		{
			get { return Trader.MyTrades.Concat(_marketEmulator.GetMyTrades()).ToArray(); }
		}

		public IEnumerable<Portfolio> Portfolios
		{
			get { return Trader.Portfolios; }
		}

		public IEnumerable<Position> Positions
		{
			get { return Trader.Positions; }
		}

		public bool IsConnected
		{
			get { return Trader.IsConnected; }
		}

		public bool IsExportRunning
		{
			get { return Trader.IsExportRunning; }
		}

		public void Connect()
		{
			Trader.Connect();
		}

		public void Disconnect()
		{
			Trader.Disconnect();
		}

		public void Reconnect()
		{
			Trader.Reconnect();
		}

		public void ReStartExport()
		{
			Trader.ReStartExport();
		}

		public Position GetPosition(Portfolio portfolio, Security security)
		{
			return Trader.GetPosition(portfolio, security);
		}

		public MarketDepth GetMarketDepth(Security security)
		{
			return Trader.GetMarketDepth(security);
		}

		public void RegisterPortfolio(Portfolio portfolio)
		{
			Trader.RegisterPortfolio(portfolio);
		}

		public void UnRegisterPortfolio(Portfolio portfolio)
		{
			Trader.UnRegisterPortfolio(portfolio);
		}

		public void RegisterSecurity(Security security)
		{
			Trader.RegisterSecurity(security);
		}

		public void UnRegisterSecurity(Security security)
		{
			Trader.UnRegisterSecurity(security);
		}

		public void RegisterOrder(Order order)
		{
			// The order is validated, given a local transaction id, a balance equal to its full
			// volume (volume 10 gives balance 10) and the inner trader's market time, then sent
			// only to the emulator, never to the inner trader.
			TraderHelper.CheckOrder(order);

			order.TransactionId = _transactionIdGenerator.GetNextId();
			order.Balance = order.Volume;
			order.InitializationTime = MarketTime;
			_marketEmulator.SubmitOrder(order);
		}

		public void ReRegisterOrder(Order oldOrder, Order newOrder)
		{
			// Both orders are checked before the old one is cancelled, so an invalid new order
			// leaves the old one in place.
			TraderHelper.CheckOrderForCancel(oldOrder);
			TraderHelper.CheckOrder(newOrder);

			// The cancel and the submit both go to the emulator, cancel first.
			_marketEmulator.CancelOrder(oldOrder);
			_marketEmulator.SubmitOrder(newOrder);
		}

		public Order ReRegisterOrder(Order oldOrder, double price, int volume)
		{
			TraderHelper.CheckOrderForCancel(oldOrder);

			// The clone keeps the old order's other fields; only price and volume are replaced
			// before the re-registration.
			var newOrder = oldOrder.Clone();
			newOrder.Price = price;
			newOrder.Volume = volume;

			ReRegisterOrder(oldOrder, newOrder);

			return newOrder;
		}

		public void CancelOrder(Order order)
		{
			TraderHelper.CheckOrderForCancel(order);

			_marketEmulator.CancelOrder(order);
		}

		public void CancelOrders(bool? isStopOrder, Portfolio portfolio, OrderDirections? direction, string classCode, Security security)
		{
			// Only the emulator's order list is supplied as candidates, and this wrapper is passed
			// as the trader.
			TraderHelper.CancelOrders(this, _marketEmulator.GetOrders(), isStopOrder, portfolio, direction, classCode, security);
		}

		public void RegisterQuotes(Security security)
		{
			// Quote subscriptions go to the inner trader; its QuotesChanged events are what feed
			// the emulator.
			Trader.RegisterQuotes(security);
		}

		public void UnRegisterQuotes(Security security)
		{
			Trader.UnRegisterQuotes(security);
		}

		public void RegisterTrades(Security security)
		{
			Trader.RegisterTrades(security);
		}

		public void UnRegisterTrades(Security security)
		{
			Trader.UnRegisterTrades(security);
		}

		public void StartExport()
		{
			Trader.StartExport();
		}

		public void StopExport()
		{
			Trader.StopExport();
		}
		#endregion

		/// <summary>
		/// Detaches the emulator callbacks and then the inner trader's events, in the same groups
		/// the constructor attached them, so neither source keeps calling into this wrapper; the
		/// base disposal runs last.
		/// </summary>
		protected override void DisposeManaged()
		{
			_marketEmulator.RemoveOrdersRegisteredHandler(OnNewOrders);
			_marketEmulator.RemoveOrdersDoneHandler(OnOrdersChanged);
			_marketEmulator.RemoveOrderFailedHandler(OnOrdersFailed);
			_marketEmulator.RemoveStopOrdersRegisteredHandler(OnNewStopOrders);
			_marketEmulator.RemoveStopOrdersDoneHandler(OnStopOrdersChanged);
			_marketEmulator.RemoveStopOrderFailedHandler(OnStopOrdersFailed);
			_marketEmulator.RemoveNewMyTradesHandler(OnNewMyTrades);

			Trader.NewSecurities -= OnNewSecurities;
			Trader.SecuritiesChanged -= OnSecuritiesChanged;

			Trader.NewPortfolios -= OnNewPortfolios;
			Trader.PortfoliosChanged -= OnPortfoliosChanged;

			Trader.NewPositions -= OnNewPositions;
			Trader.PositionsChanged -= OnPositionsChanged;

			Trader.NewTrades -= OnNewTrades;
			Trader.NewMyTrades -= OnNewMyTrades;

			Trader.NewOrders -= OnNewOrders;
			Trader.OrdersChanged -= OnOrdersChanged;
			Trader.OrdersFailed -= OnOrdersFailed;

			Trader.NewStopOrders -= OnNewStopOrders;
			Trader.StopOrdersChanged -= OnStopOrdersChanged;
			Trader.StopOrdersFailed -= OnStopOrdersFailed;

			Trader.QuotesChanged -= OnQuotesChanged;

			Trader.Connected -= OnConnected;
			Trader.Disconnected -= OnDisconnected;
			Trader.ConnectionError -= OnConnectionError;

			Trader.NewDataExported -= OnNewDataExported;
			Trader.ProcessDataError -= OnProcessDataError;

			base.DisposeManaged();
		}
	}
}
