/*
 * Connects the trading core to a SmartCOM terminal through SmartComWrapper and turns the wrapper's
 * raw callbacks into securities, portfolios, positions, trades, quotes, candles and orders. Each
 * wrapper message is queued on an EventDispatcher. The OnWrapper handlers then match rows by smart
 * id against shared synchronized dictionaries. Data for a security or order id not seen yet is
 * parked in _waitSecurties or _waitForOrderId and replayed once the id appears. Register and
 * UnRegister calls go to the wrapper and are also recorded in _registeredSubscriptions, so
 * StopExport and ReStartExport can tear them down or replay them. A 3-second timer completes
 * real-time history candles, and an optional 10-second timer saves orders to Orders.xml, which is
 * read back after the first full batch of securities arrives.
 */
namespace Ecng.Trading.Smart
{
	using System;
	using System.Collections.Generic;
	using System.Xml.Linq;
	using System.Diagnostics;
	using System.IO;
	using System.Linq;
	using System.Net;
	using System.Security;
	using System.Threading;

	using Ecng.Collections;
	using Ecng.Common;
	using Ecng.Interop;
	using Ecng.Trading.Algo;
	using Ecng.Trading.Algo.Candles;

	using Ecng.Trading.BusinessEntities;

	using StClientLib;

	using Wintellect.PowerCollections;

	using ComponentModel;

	public partial class SmartTrader : BaseTrader
	{
		/// <summary>
		/// Maps a broker-side order id string to every local order bound to it. Re-registration
		/// binds the new order under the old order's id, and the code treats the last entry as the
		/// newest and the one before it as the order it replaced.
		/// </summary>
		private readonly SynchronizedMultiDictionary<string, Order> _orders = new SynchronizedMultiDictionary<string, Order>();
		/// <summary>
		/// One candle token per security and time frame, created on the first history request and
		/// reused by later requests. GetToken looks it up when bars or history trades arrive.
		/// </summary>
		private readonly SynchronizedDictionary<KeyValuePair<Security, SmartTimeFrames>, SmartCandleToken> _tokens = new SynchronizedDictionary<KeyValuePair<Security, SmartTimeFrames>, SmartCandleToken>();
		/// <summary>
		/// Tokens registered for real-time history, each mapped to the start time of the next
		/// candle still to be requested. RequestFinishedCandles moves that time forward one frame
		/// at a time.
		/// </summary>
		private readonly SynchronizedDictionary<CandleToken, DateTime> _realTimeTokens = new SynchronizedDictionary<CandleToken, DateTime>();
		/// <summary>
		/// Scratch order books, one per security, built up row by row in OnWrapperQuoteChanged
		/// before they are copied into the published depth.
		/// </summary>
		private readonly SynchronizedDictionary<Security, MarketDepth> _marketDepths = new SynchronizedDictionary<Security, MarketDepth>();
		/// <summary>
		/// Smart id to security, filled in OnWrapperNewSecurity. The data handlers either drop or
		/// defer rows whose id is not in here yet.
		/// </summary>
		private readonly SynchronizedDictionary<string, Security> _registeredSecurities = new SynchronizedDictionary<string, Security>();
		/// <summary>
		/// What the caller has subscribed, grouped by kind, so StopExport can undo every
		/// subscription and ReStartExport can repeat them.
		/// </summary>
		private readonly SynchronizedMultiDictionary<SubscriptionTypes, object> _registeredSubscriptions = new SynchronizedMultiDictionary<SubscriptionTypes, object>();
		/// <summary>
		/// Every wrapper callback is queued here. RaiseProcessDataError receives the dispatcher's
		/// errors.
		/// </summary>
		private readonly EventDispatcher _dispatcher;

		/// <summary>
		/// Set once the last row of the first security batch arrives. Orders.xml is loaded at that
		/// moment, and OnSmartDispatcherSave writes nothing until the flag is set.
		/// </summary>
		private bool _isFirstOrderFound;
		/// <summary>
		/// Set by every processed order update. The save timer writes the file only when the flag
		/// is set, and clears it when it does.
		/// </summary>
		private bool _isOrdersChanged;
		/// <summary>
		/// Not null exactly while IsAutoSaveOrders is true.
		/// </summary>
		private Timer _saveOrdersTimer;
		/// <summary>
		/// Serializes reading Orders.xml in OnWrapperNewSecurity with writing it in
		/// OnSmartDispatcherSave.
		/// </summary>
		private readonly object _ordersFileLock = new object();
		private readonly Timer _realTimeCandlesTimer;
		/// <summary>
		/// Fallback type and exchange (future, Micex) for security classes that have no entry in
		/// SecurityClassInfo.
		/// </summary>
		private readonly RefPair<SecurityTypes, Exchange> _dummyRefPair = new RefPair<SecurityTypes, Exchange>(SecurityTypes.Future, Exchange.Micex);
		/// <summary>
		/// Becomes true on the first OnRegisterOrder. From then on, order updates for a broker ref
		/// not yet in _orders are deferred instead of processed.
		/// </summary>
		private bool _hasRegisteredOrders;
		/// <summary>
		/// Deferred order-change processing keyed by broker ref, run by OnWrapperNewOrder once that
		/// id is bound. Deferral assigns with the indexer, so only the latest update per ref is
		/// kept.
		/// </summary>
		private readonly SynchronizedDictionary<string, Action> _waitForOrderId = new SynchronizedDictionary<string, Action>();
		/// <summary>
		/// Callbacks waiting for a security whose smart id has not been described yet. Several
		/// callbacks can wait on the same id.
		/// </summary>
		private readonly SynchronizedMultiDictionary<string, Action<Security>> _waitSecurties = new SynchronizedMultiDictionary<string, Action<Security>>();

		private IPEndPoint _address;
		/// <summary>
		/// Credentials are held as SecureString and converted to and from string in the Login and
		/// Password properties.
		/// </summary>
		private SecureString _login;
		private SecureString _password;

		/// <summary>
		/// Only the IP address of SmartAddresses.Major is used. The port comes from
		/// SmartAddresses.DefaultPort in the next overload.
		/// </summary>
		public SmartTrader(string login, string password)
			: this(login, password, ((IPEndPoint)SmartAddresses.Major).Address)
		{
		}

		public SmartTrader(string login, string password, IPAddress address)
			: this(login, password, new IPEndPoint(address, SmartAddresses.DefaultPort))
		{
		}

		public SmartTrader(string login, string password, IPEndPoint address)
		{
			// Created before the wrapper because the wrapper's callback lambda captures it.
			_dispatcher = new EventDispatcher(RaiseProcessDataError);

			// Each wrapper message becomes one dispatcher item. The item first raises
			// RaiseNewDataExported and then passes its argument to ProcessEvents.
			Wrapper = new SmartComWrapper(this, (a, msg) => _dispatcher.Add(() =>
			{
				RaiseNewDataExported();
				ProcessEvents(a);
			}, msg));
			Wrapper.NewSecurity += OnWrapperNewSecurity;
			Wrapper.SecurityChanged += OnWrapperSecurityChanged;

			Wrapper.NewPortfolio += OnWrapperNewPortfolio;
			Wrapper.PortfolioChanged += OnWrapperPortfolioChanged;
			Wrapper.PositionChanged += OnWrapperPositionChanged;

			Wrapper.QuoteChanged += OnWrapperQuoteChanged;

			Wrapper.NewTrade += OnWrapperNewTrade;
			Wrapper.NewMyTrade += OnWrapperNewMyTrade;
			Wrapper.NewHistoryTrade += OnWrapperNewHistoryTrade;

			Wrapper.NewBar += OnWrapperNewBar;

			Wrapper.NewOrder += OnWrapperNewOrder;
			Wrapper.OrderFailed += OnWrapperOrderFailed;
			Wrapper.OrderCancelFailed += OnWrapperOrderCancelFailed;
			Wrapper.OrderChanged += OnWrapperOrderChanged;

			Wrapper.Connected += OnWrapperConnected;
			Wrapper.Disconnected += OnWrapperDisconnected;
			Wrapper.ConnectionError += OnWrapperConnectionError;

			// Assigned only after Wrapper exists, because each setter checks IsConnected, and
			// IsConnected reads Wrapper.
			Login = login;
			Password = password;
			Address = address;

			// Maps the firm code reported with a portfolio to an exchange. OnWrapperNewPortfolio
			// reads it.
			ExchangeCodes = new Dictionary<string, Exchange>
			{
				{ "SPBFUT", Exchange.Micex },
				{ "TQBR", Exchange.Micex },
				{ "FUT", Exchange.Rts }
			};
			// Maps a security class to its type and exchange. OnWrapperNewSecurity uses it through
			// GetSecurityClassInfo.
			SecurityClassInfo = new Dictionary<string, RefPair<SecurityTypes, Exchange>>
			{
				{ "CETS", new RefPair<SecurityTypes, Exchange>(SecurityTypes.Currency, Exchange.Rts) },
				{ "INDEX", new RefPair<SecurityTypes, Exchange>(SecurityTypes.Currency, Exchange.Rts) },
				{ "MMA", new RefPair<SecurityTypes, Exchange>(SecurityTypes.Stock, Exchange.Rts) }
			};

			// The setter returns early when the value does not change, so no save timer is created
			// here.
			IsAutoSaveOrders = false;

			// Subscribes every portfolio reported to the trader automatically. DisposeManaged
			// removes this handler.
			NewPortfolios += RegisterPortfolios;

			// Fires every 3 seconds to request candles that have finished for the real-time
			// history tokens.
			_realTimeCandlesTimer = ThreadHelper.CreateTimer(TimeSpan.FromSeconds(3), RequestFinishedCandles);
		}

		private void RegisterPortfolios(IEnumerable<Portfolio> portfolios)
		{
			portfolios.ForEach(RegisterPortfolio);
		}

		public SmartComWrapper Wrapper { get; }

		public IPEndPoint Address
		{
			get { return _address; }
			// Rejects null and any change while connected. A new value is stored only if it
			// differs from the current one.
			set
			{
				if (value == null)
					throw new ArgumentNullException(nameof(value));

				if (IsConnected)
					throw new InvalidOperationException(ResourceStrings.Lookup(1352991569));

				if (value != Address)
					_address = value;
			}
		}

		public string Login
		{
			get { return _login.To<string>(); }
			// An empty login throws ArgumentNullException, and so does any change while connected.
			// The value is converted to a SecureString only when it differs.
			set
			{
				if (value.IsEmpty())
					throw new ArgumentNullException(nameof(value));

				if (IsConnected)
					throw new InvalidOperationException(ResourceStrings.Lookup(1352990760));

				if (value != Login)
					_login = value.To<SecureString>();
			}
		}

		public string Password
		{
			get { return _password.To<string>(); }
			// Same rules as Login: it must not be empty and cannot change while connected.
			set
			{
				if (value.IsEmpty())
					throw new ArgumentNullException(nameof(value));

				if (IsConnected)
					throw new InvalidOperationException(ResourceStrings.Lookup(1352990815));

				if (value != Password)
					_password = value.To<SecureString>();
			}
		}

		public override bool IsConnected => Wrapper.IsConnected;

		public bool IsAutoSaveOrders
		{
			get { return _saveOrdersTimer != null; }
			// True creates a 10-second timer that calls OnSmartDispatcherSave. False disposes the
			// timer and clears it. Setting the current value again does nothing.
			set
			{
				if (value == IsAutoSaveOrders)
					return;

				if (value)
				{
					_saveOrdersTimer = ThreadHelper.CreateTimer(TimeSpan.FromSeconds(10), OnSmartDispatcherSave);
					return;
				}

				_saveOrdersTimer.Dispose();
				_saveOrdersTimer = null;
			}
		}

		public IDictionary<string, Exchange> ExchangeCodes { get; }

		public IDictionary<string, RefPair<SecurityTypes, Exchange>> SecurityClassInfo { get; }

		/// <summary>
		/// Raised from OnWrapperNewBar with the token that matches the bar's security and time
		/// frame.
		/// </summary>
		public event Action<CandleToken, TimeFrameCandle> NewHistoryCandle;

		/// <summary>
		/// Raised from OnWrapperNewHistoryTrade with the security's tick token.
		/// </summary>
		public event Action<CandleToken, Trade> NewHistoryTrade;

		/// <summary>
		/// Starts at MarketTime, so no candles before now are requested and only finished candles
		/// follow.
		/// </summary>
		public CandleToken RegisterHistoryRealTimeData(Security security, SmartTimeFrames timeFrame)
		{
			return RegisterHistoryRealTimeData(security, timeFrame, MarketTime);
		}

		public CandleToken RegisterHistoryRealTimeData(Security security, SmartTimeFrames timeFrame, DateTime from)
		{
			if (security == null)
				throw new ArgumentNullException(nameof(security));

			if (timeFrame == null)
				throw new ArgumentNullException(nameof(timeFrame));

			// The inner overload throws if from is later than MarketTime.
			var token = RegisterHistoryData(security, timeFrame, new Range<DateTime>(from, MarketTime));

			// Holds the start of the current candle, which RequestFinishedCandles requests once it
			// has ended.
			_realTimeTokens.Add(token, TraderHelper.GetCandleBounds((TimeSpan)timeFrame, this).Min);

			return token;
		}

		/// <summary>
		/// Stops the periodic candle requests only. The token stays in _tokens, so incoming bars
		/// still resolve to it.
		/// </summary>
		public void UnRegisterHistoryRealTimeData(CandleToken token)
		{
			if (token == null)
				throw new ArgumentNullException(nameof(token));

			_realTimeTokens.Remove(token);
		}

		public CandleToken RegisterHistoryData(Security security, SmartTimeFrames timeFrame, Range<DateTime> range)
		{
			if (security == null)
				throw new ArgumentNullException(nameof(security));

			if (timeFrame == null)
				throw new ArgumentNullException(nameof(timeFrame));

			if (range == null)
				throw new ArgumentNullException(nameof(range));

			// The range is turned into a count of time frames. The request then runs backward from
			// range.Max, so it covers the range ending at its upper bound.
			var count = TraderHelper.GetTimeFrameCount(security, range, (TimeSpan)timeFrame);

			return RegisterHistoryData(security, timeFrame, range.Max, count, SmartHistoryDirections.Backward);
		}

		public CandleToken RegisterHistoryData(Security security, SmartTimeFrames timeFrame, DateTime from, int count, SmartHistoryDirections direction)
		{
			if (security == null)
				throw new ArgumentNullException(nameof(security));

			if (timeFrame == null)
				throw new ArgumentNullException(nameof(timeFrame));

			if (count < 0)
				throw new ArgumentOutOfRangeException(nameof(count));

			if (from > MarketTime)
				throw new ArgumentOutOfRangeException(nameof(from), from, ResourceStrings.Lookup(1352991004));

			// The token is created or reused even when count is 0. In that case nothing is
			// requested and only the token is returned.
			var info = _tokens.SafeAdd(new KeyValuePair<Security, SmartTimeFrames>(security, timeFrame), key => new SmartCandleToken(typeof(TimeFrameCandle), security, timeFrame));

			if (count > 0)
			{
				var smartId = security.GetSmartId();

				// Ticks use a separate history-trades request, which can only run backward from
				// from.
				if (timeFrame == SmartTimeFrames.Tick)
				{
					if (direction == SmartHistoryDirections.Forward)
						throw new ArgumentException(ResourceStrings.Lookup(1352991127), nameof(direction));

					Wrapper.RegisterHistoryTrades(smartId, from, count);
				}
				else
				{
					// For bars, the wrapper reads direction from the sign of count. Forward with
					// count 10 is sent as -10, and backward stays 10.
					if (direction == SmartHistoryDirections.Forward)
						count = -count;

					Wrapper.RegisterHistoryBars(smartId, timeFrame, from, count);
				}
			}

			return info;
		}

		public static void KillSmartComProcess()
		{
			// Only the first process named StClientTerminal is killed. The 3-second sleep
			// afterwards runs only when such a process was found.
			var process = Process.GetProcesses().FirstOrDefault(p => p.ProcessName == "StClientTerminal");

			if (process != null)
			{
				process.Kill();
				ThreadHelper.Sleep(TimeSpan.FromSeconds(3));
			}
		}

		protected override void OnConnect()
		{
			// Killing a running terminal is tried first. If it fails, the error goes to
			// RaiseProcessDataError and the connection still proceeds.
			try
			{
				KillSmartComProcess();
			}
			catch (Exception ex)
			{
				RaiseProcessDataError(ex);
			}

			Wrapper.Connect();
		}

		protected override void OnDisconnect()
		{
			// Export is stopped only while connected, because it unsubscribes through the wrapper.
			if (Wrapper.IsConnected)
				StopExport();

			Wrapper.Disconnect();
		}

		public override void StartExport()
		{
			// The wrapper starts its export before the base class marks export as running.
			Wrapper.StartExport();
			base.StartExport();
		}

		public override void StopExport()
		{
			// Each kind's values are copied with ToArray first, because every UnRegister call
			// removes its entry from this same dictionary. Afterwards all entries are cleared, and
			// an unknown subscription kind throws.
			_registeredSubscriptions.SyncDo(s =>
		    {
		        foreach (var kv in s.ToArray())
		        {
		            var values = kv.Value.ToArray();

		            switch (kv.Key)
		            {
		                case SubscriptionTypes.Portfolios:
                            values.Cast<Portfolio>().ForEach(UnRegisterPortfolio);
		                    break;
                        case SubscriptionTypes.Securities:
                            values.Cast<Security>().ForEach(UnRegisterSecurity);
		                    break;
                        case SubscriptionTypes.MarketDepth:
                            values.Cast<Security>().ForEach(UnRegisterQuotes);
		                    break;
                        case SubscriptionTypes.Trades:
                            values.Cast<Security>().ForEach(UnRegisterTrades);
		                    break;
		                default:
		                    throw new ArgumentOutOfRangeException();
		            }
		        }

		        s.Clear();
		    });
			base.StopExport();
		}

		public override void ReStartExport()
		{
			// With saved subscriptions, each one is unsubscribed and then subscribed again from a
			// snapshot, so the dictionary ends up with the same contents. With none saved, a plain
			// StartExport runs instead.
			_registeredSubscriptions.SyncDo(s =>
		    {
                if (s.Count > 0)
                {
                    foreach (var kv in s.ToArray())
                    {
                        var values = kv.Value.ToArray();

                        switch (kv.Key)
                        {
                            case SubscriptionTypes.Portfolios:
                                values.Cast<Portfolio>().ForEach(UnRegisterPortfolio);
                                values.Cast<Portfolio>().ForEach(RegisterPortfolio);
                                break;
                            case SubscriptionTypes.Securities:
                                values.Cast<Security>().ForEach(UnRegisterSecurity);
                                values.Cast<Security>().ForEach(RegisterSecurity);
                                break;
                            case SubscriptionTypes.MarketDepth:
                                values.Cast<Security>().ForEach(UnRegisterQuotes);
                                values.Cast<Security>().ForEach(RegisterQuotes);
                                break;
                            case SubscriptionTypes.Trades:
                                values.Cast<Security>().ForEach(UnRegisterTrades);
                                values.Cast<Security>().ForEach(RegisterTrades);
                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    }
                }
                else
                    StartExport();
		    });
		}

		protected override void OnRegisterOrder(Order order)
		{
			// Set before validation, so even a rejected order turns on deferral of unmatched order
			// updates in OnWrapperOrderChanged.
			_hasRegisteredOrders = true;

			if (order.ExecutionCondition != OrderExecutionConditions.PutInQueue)
				throw new ArgumentException(ResourceStrings.Lookup(1352994392).Put(order.ExecutionCondition));

			// A missing stop condition is sent as a one-day order with stop price 0. The
			// transaction id is cast to int for the wrapper.
			var stopCondition = (SmartStopCondition)order.StopCondition;

			Wrapper.RegisterOrder(order.Portfolio.Name, order.Security.GetSmartId(), OrderConversions.ResolveAction(this, order), OrderConversions.ToClientType(order), stopCondition == null || stopCondition.IsOneDay, order.Price, order.Volume, stopCondition?.StopPrice ?? 0, (int)order.TransactionId);
		}

		protected override void OnReRegisterOrder(Order oldOrder, Order newOrder)
		{
			// The new order is bound under the old order's broker id, with the old order added
			// first if it is missing. _orders[smartId] therefore ends with old then new, which
			// OnWrapperOrderChanged reads as a replacement. Only the portfolio, the new price and
			// the id are sent.
			InitNewOrder(newOrder);

			var smartId = GetOrderSmartId(oldOrder);

			newOrder.Portfolio = oldOrder.Portfolio;

			_orders.SyncDo(d =>
			{
				if (!d.Contains(smartId, oldOrder))
					d.Add(smartId, oldOrder);

				BindOrder(newOrder, smartId);
			});

			Wrapper.ReRegisterOrder(newOrder.Portfolio.Name, newOrder.Price, smartId);
		}

		protected override void OnCancelOrder(Order order)
		{
			// GetOrderSmartId throws if the order has no ExtensionInfo or no stored broker id.
			Wrapper.CancelOrder(order.Portfolio.Name, order.Security.GetSmartId(), GetOrderSmartId(order));
		}

		public override void CancelOrders(bool? isStopOrder = null, Portfolio portfolio = null, OrderDirections? direction = null, string classCode = null, Security security = null)
		{
			// With no filter at all, one cancel-all request goes to the wrapper. Any filter falls
			// back to the base class's per-order selection.
			if (isStopOrder == null && portfolio == null && direction == null && classCode.IsEmpty() && security == null)
			{
				Wrapper.CancelAllOrders();
			}
			else
			{
				base.CancelOrders(isStopOrder, portfolio, direction, classCode, security);
			}
		}

		public override void RegisterSecurity(Security security)
		{
			// Each subscribe and unsubscribe method sends the security's smart id to the wrapper
			// and records or removes the security under its subscription kind.
			Wrapper.RegisterSecurity(security.GetSmartId());
			_registeredSubscriptions.Add(SubscriptionTypes.Securities, security);
		}

		public override void UnRegisterSecurity(Security security)
		{
			Wrapper.UnRegisterSecurity(security.GetSmartId());
			_registeredSubscriptions.Remove(SubscriptionTypes.Securities, security);
		}

		public override void RegisterQuotes(Security security)
		{
			Wrapper.RegisterQuotes(security.GetSmartId());
			_registeredSubscriptions.Add(SubscriptionTypes.MarketDepth, security);
		}

		public override void UnRegisterQuotes(Security security)
		{
			Wrapper.UnRegisterQuotes(security.GetSmartId());
			_registeredSubscriptions.Remove(SubscriptionTypes.MarketDepth, security);
		}

		public override void RegisterTrades(Security security)
		{
			Wrapper.RegisterTrades(security.GetSmartId());
			_registeredSubscriptions.Add(SubscriptionTypes.Trades, security);
		}

		public override void UnRegisterTrades(Security security)
		{
			Wrapper.UnRegisterTrades(security.GetSmartId());
			_registeredSubscriptions.Remove(SubscriptionTypes.Trades, security);
		}

		public override void RegisterPortfolio(Portfolio portfolio)
		{
			// Portfolios are subscribed by name and recorded like securities.
			if (portfolio == null)
				throw new ArgumentNullException(nameof(portfolio));

			Wrapper.RegisterPortfolio(portfolio.Name);
			_registeredSubscriptions.Add(SubscriptionTypes.Portfolios, portfolio);
		}

		public override void UnRegisterPortfolio(Portfolio portfolio)
		{
			if (portfolio == null)
				throw new ArgumentNullException(nameof(portfolio));

			Wrapper.UnRegisterPortfolio(portfolio.Name);
			_registeredSubscriptions.Remove(SubscriptionTypes.Portfolios, portfolio);
		}

		private void OnWrapperNewPortfolio(int row, int rowCount, string number, string firmCode)
		{
		    // The firm code selects the exchange from ExchangeCodes and is also stored on the
		    // portfolio as its smart id.
		    GetPortfolio(number, p =>
		    {
		        p.Exchange = ExchangeCodes.TryGetValue(firmCode);
		        p.SetSmartId(firmCode);
                p.NotifyChanged();
		    });
		}

		private void OnWrapperPortfolioChanged(string portfolioName, double buyingPower, double leverage, double commission, double profitLoss)
		{
			// The opening amount is derived as buying power minus profit. For example, buying
			// power 100000 with profit 2500 gives a current amount of 100000 and a begin amount of
			// 97500.
			GetPortfolio(portfolioName, p =>
			{
				p.Leverage = leverage;
				p.Commission = commission;
				p.CurrentAmount = (Currency)buyingPower;
				p.BeginAmount = (Currency)(buyingPower - profitLoss);
			});
		}

		private void OnWrapperPositionChanged(string portfolioUid, string securityCode, double averagePrice, int currentValue, int blockedValue)
		{
			// Deferred through ProcessSecurity until the security is known. The position is then
			// found through the portfolio id and updated with the current and blocked values.
			ProcessSecurity(securityCode, security =>
			{
				GetPosition(GetPortfolio(portfolioUid), security, p =>
				{
					p.CurrentValue = currentValue;
					p.BlockedValue = blockedValue;
				});
			});
		}

		private void OnWrapperNewHistoryTrade(int row, int rowCount, string smartId, DateTime time, double price, int volume, long tradeId, StOrder_Action action)
		{
			// Unlike ProcessSecurity, a history trade for an unknown smart id is dropped rather
			// than deferred.
			var security = _registeredSecurities.TryGetValue(smartId);

			if (security == null)
				return;

			var trade = EntityFactory.CreateTrade(tradeId);
			trade.Security = security;
			trade.Price = price;
			trade.Volume = volume;
			trade.OrderDirection = OrderConversions.ToNullableDirection(action);
			trade.Time = time;

			NewHistoryTrade.SafeInvoke(GetToken(security, SmartTimeFrames.Tick), trade);
		}

		/// <summary>
		/// The code treats the bar's date as its close. A 5-minute bar dated 10:05 gives a candle
		/// with Time 10:00 and TimeFrame 5 minutes.
		/// </summary>
		private void OnWrapperNewBar(int row, int rowCount, string smartId, SmartTimeFrames timeFrame, DateTime date, double open, double high, double low, double close, int volume)
		{
			var security = _registeredSecurities.TryGetValue(smartId);

			if (security == null)
				return;

			var info = GetToken(security, timeFrame);

			NewHistoryCandle.SafeInvoke(info, new TimeFrameCandle
			{
				Security = security,
				OpenPrice = open,
				HighPrice = high,
				LowPrice = low,
				ClosePrice = close,
				TotalVolume = volume,
				TimeFrame = (TimeSpan)info.GetTimeFrame(),
				Time = date - (TimeSpan)info.GetTimeFrame()
			});
		}

		/// <summary>
		/// Moves a None order to Active, binds the broker id, and then runs any order update parked
		/// for that id in OnWrapperOrderChanged.
		/// </summary>
		private void OnWrapperNewOrder(int transactionId, string orderId)
		{
			var order = GetOrderByTransactionId(transactionId);

			if (order.State == OrderStates.None)
				order.State = OrderStates.Active;

			BindOrder(order, orderId);

			var action = _waitForOrderId.TryGetValue(orderId);
			if (action != null)
				action();
		}

		private void OnWrapperOrderFailed(int transactionId, string orderId, string error)
		{
			var order = GetOrderByTransactionId(transactionId);

			// A failure is reported once: an order already Failed is ignored. When the wrapper
			// gives no error text, a message with the transaction id is used instead.
			if (order.State == OrderStates.Failed)
				return;

			order.SetSmartId(orderId);
			order.NotifyChanged();
			
			RaiseOrderFailed(order, new InvalidOperationException(error ?? ResourceStrings.Lookup(1352994503).Put(order.TransactionId)));
		}

		private void OnWrapperOrderCancelFailed(string orderId)
		{
			// The last order under the id is marked Done, and the change is raised only if it was
			// not Done already. The handler then always throws with the order id and transaction
			// id.
			var order = GetLastOrderBySmartId(orderId);

			if (order.State != OrderStates.Done)
			{
				order.State = OrderStates.Done;
				RaiseOrderChanged(order);
			}

			throw new InvalidOperationException(ResourceStrings.Lookup(1352994652).Put(order.Id, order.TransactionId));
		}

		private void OnWrapperNewMyTrade(string portfolioName, string smartId, long orderId, double price, int volume, DateTime time, long tradeId)
		{
			// Own trades wait for their security and are attached to the order id through
			// GetMyTrade. The update callback is empty, and no direction is set, unlike market
			// trades.
			ProcessSecurity(smartId, security =>
			{
				GetMyTrade(tradeId, orderId, id =>
				{
					var trade = EntityFactory.CreateTrade(id);

					trade.Price = price;
					trade.Security = security;
					trade.Time = time;
					trade.Volume = volume;

					return trade;
				}, t => { });
			});
		}

		private void OnWrapperNewTrade(string securityCode, DateTime time, double price, int volume, long tradeId, StOrder_Action action)
		{
			// Market trades wait for their security. The trade is built from the row, with its
			// direction mapped from the action.
			ProcessSecurity(securityCode, security =>
			{
				GetTrade(tradeId, id =>
				{
					var trade = EntityFactory.CreateTrade(id);

					trade.Price = price;
					trade.Security = security;
					trade.Time = time;
					trade.Volume = volume;
					trade.OrderDirection = OrderConversions.ToNullableDirection(action);

					return trade;
				});
			});
		}

		private void OnWrapperNewSecurity(
			int row,
			int rowCount,
			string smartId,
			string name,
			string code,
			string @class,
			int decimals,
			int lotSize,
			double stepPrice,
			double stepSize,
			string isin,
			string isinCode,
			DateTime? expiryDate,
			double strike)
		{
			// The local id is code plus a separator plus class, and for Rts classes a fixed text
			// replaces the class. Unlisted classes become futures on Micex.
			var type = GetSecurityClassInfo(@class);
			var id = CreateSecurityId(code, @class, type.Second);

			var newSecurity = GetSecurity(id, security =>
			{
				// Maps the wrapper's smart id to the security, so the other handlers can resolve
				// incoming rows.
				_registeredSecurities.Add(smartId, security);

			    security.Code = code;
                security.Class = @class;
                security.Decimals = decimals;
                security.MinStepSize = stepSize;
                security.MinLotSize = lotSize;

			    security.Type = type.First;
                security.Exchange = type.Second;
                security.Name = name;
                security.ShortName = name;
			    security.MinStepPrice = stepPrice;
			    security.ExpiryDate = expiryDate;

			    security.SetSmartId(smartId);
                // A missing ISIN is stored as an empty string.
                security.SetSmartCode(isin ?? string.Empty);
			    security.SetSmartStrike(strike);
			    security.SetSmartSecurityCode(isinCode);
			    security.NotifyChanged();
			});

			// The waiting list is taken and removed in one locked step, so each parked callback
			// runs only once with the new security.
			var actions = _waitSecurties.SyncGet(d =>
			{
				var retVal = d.TryGetValue(smartId);

				if (retVal != null)
					d.Remove(smartId);

				return retVal;
			});

			if (actions != null) 
				actions.ForEach(a => a(newSecurity));

			// row + 1 == rowCount marks the final row of a batch. With 250 rows, row 249 triggers
			// the one-time order restore.
			if (!_isFirstOrderFound && row + 1 == rowCount)
			{
				_isFirstOrderFound = true;

				if (IsAutoSaveOrders)
				{
					lock (_ordersFileLock)
					{
						// This return leaves the handler, which is harmless because it is the last
						// step.
						if (!File.Exists("Orders.xml"))
							return;

						var doc = XDocument.Load("Orders.xml");

						if (doc.Root != null)
						{
							// Select is lazy, so each LoadOrder runs during ForEach, still inside
							// the file lock.
							var orders = doc.Root.Elements().Select(LoadOrder);

						    orders.ForEach(RestoreOrder);
						}
					}
				}
			}
		}

		private void OnWrapperSecurityChanged(
			string securityCode,
			Trade lastTrade,
			double openPrice,
			double highPrice,
			double lowPrice,
			double closePrice,
			int orderCount,
			Quote bestBid,
			Quote bestAsk,
			double fractionStep,
			Pair<double, double> marginLevel,
			Pair<double, double> tradingBand,
			Pair<double, double> priceRange,
			int isTrading)
		{
			// Updates for securities not yet described are dropped.
			var security = _registeredSecurities.TryGetValue(securityCode);

			if (security == null)
				return;

			lastTrade.Security = security;

			// The security gets a fresh trade with id 0 that copies the time, price and volume of
			// the reported last trade.
			security.LastTrade = EntityFactory.CreateTrade(0);
			security.LastTrade.Security = security;
			security.LastTrade.Time = lastTrade.Time;
			security.LastTrade.Price = lastTrade.Price;
			security.LastTrade.Volume = lastTrade.Volume;

			// The best quotes are rebuilt with price and direction only. ApplyHacks then copies
			// the volume from the order book when the prices match, and the raw volumes are kept
			// separately through SetSmartBestBidVolume and SetSmartBestAskVolume.
			security.BestBid = new Quote
			{
				Price = bestBid.Price,
				Security = security,
				OrderDirection = OrderDirections.Buy
			};

			security.BestAsk = new Quote
			{
				Price = bestAsk.Price,
				Security = security,
				OrderDirection = OrderDirections.Sell
			};

			ApplyHacks(security, GetMarketDepth(security));

			security.OpenPrice = openPrice;
			security.LowPrice = lowPrice;
			security.HighPrice = highPrice;
			security.ClosePrice = closePrice;
			security.MinPrice = priceRange.First;
			security.MaxPrice = priceRange.Second;
			security.MarginBuy = marginLevel.First;
			security.MarginSell = marginLevel.Second;

			security.SetSmartBestBidVolume(bestBid.Volume);
			security.SetSmartBestAskVolume(bestAsk.Volume);
		    security.SetSmartOrderCount(orderCount);
			security.SetSmartFractionStep(fractionStep);
			security.SetSmartMinFractionStep(tradingBand.First);
			security.SetSmartMaxFractionStep(tradingBand.Second);
            security.NotifyChanged();

			// A value of 0 maps to Trading and any other value to Stoped. The state is set after
			// NotifyChanged.
			security.State = (isTrading == 0 ? SecurityStates.Trading : SecurityStates.Stoped);
		}

		private void OnWrapperOrderChanged(
			string portfolioName,
			string securityCode,
			StOrder_State state,
			StOrder_Action action,
			StOrder_Type orderType,
			bool isOneDay,
			double price,
			int signedVolume,
			double stopPrice,
			int balance,
			DateTime time,
			string brokerRef,
			long extOrderId,
			int clientCode)
		{
			var orderDirection = OrderConversions.ToNullableDirection(action);

			// An action that does not map to a direction throws before any processing or deferral.
			if (orderDirection == null)
				throw new InvalidOperationException(ResourceStrings.Lookup(1352993828).Put(action));

			// Wrapped in a delegate so it can run now or be parked until OnWrapperNewOrder binds
			// the broker ref.
			Action process = () => ProcessSecurity(securityCode, security =>
			{
				if (OrderConversions.IsFinished(state))
				{
					// For a finished state, the last local order under a known ref is reported as
					// failed. Nothing else is updated.
					if (_orders.ContainsKey(brokerRef))
					{
						var failedOrder = GetLastOrderBySmartId(brokerRef);
						RaiseOrderFailed(failedOrder, new InvalidOperationException(ResourceStrings.Lookup(1352991386).Put(failedOrder.TransactionId)));
					}

					return;
				}

				// Stop and stop-limit orders take their numeric id from the broker ref. Other
				// order types use the exchange's id.
				var orderId = (orderType == StOrder_Type.StOrder_Type_Stop || orderType == StOrder_Type.StOrder_Type_StopLimit ? brokerRef.To<long>() : extOrderId);

				// With no order id, every local order under the ref is marked Done with the
				// reported cancel time and client code, and IsNotPending is notified.
				if (orderId == 0)
				{
					var clientOrders = _orders[brokerRef];

					if (clientOrders.Count > 0)
					{
						clientOrders.ForEach(o =>
						{
							o.State = OrderStates.Done;
							o.CancelTime = time;
							o.SetSmartClientCode(clientCode);

							((INotifyPropertyChangedEx)o).NotifyPropertyChanged("IsNotPending");
						});
					}

					return;
				}

				// A cancel report for an order id that is not already known is ignored.
				if (state == StOrder_State.StOrder_State_Cancel && !Orders.Any(o => o.Id == orderId))
					return;

				var isNew = false;
				Order replacedOrder = null;

				// isNew is set only inside the first callback passed to GetOrder, so it tells
				// whether that callback ran and built or adopted the order.
				GetOrder(orderId, id =>
				{
					isNew = true;

					return _orders.SyncGet(d =>
					{
						var orders = d[brokerRef];

						// A single local order under the ref simply takes the exchange id.
						if (orders.Count == 1)
						{
							var single = orders.First();
							single.Id = id;
							return single;
						}

						// Several orders under one ref mean a re-registration. The last one takes
						// the id and becomes Active, and the one before it is closed with the
						// local current time and remembered in replacedOrder.
						if (orders.Count > 1)
						{
							var last = orders.Last();
							last.Id = id;

							if (last.State == OrderStates.None)
								last.State = OrderStates.Active;

							var previous = orders.ElementAt(orders.Count - 2);
							previous.CancelTime = DateTime.Now;
							previous.State = OrderStates.Done;

							replacedOrder = previous;
							return last;
						}

						// With no local order under the ref, an order placed elsewhere is built
						// from the report and added under the ref.
						var newOrder = EntityFactory.CreateOrder(id);

						newOrder.Portfolio = GetPortfolio(portfolioName);
						newOrder.Direction = orderDirection.Value;
						newOrder.Price = price;
						newOrder.Security = security;
						newOrder.Volume = signedVolume;
						newOrder.Type = OrderConversions.ToOrderTypes(orderType);

						if (newOrder.ExtensionInfo == null)
							newOrder.ExtensionInfo = new Dictionary<object, object>();

						newOrder.SetSmartId(brokerRef);

						if (newOrder.Type == OrderTypes.Conditional)
						{
							newOrder.StopCondition = new SmartStopCondition
							{
								IsOneDay = isOneDay,
								StopPrice = stopPrice
							};
						}

						d.Add(brokerRef, newOrder);
						return newOrder;
					});
				}, order =>
				{
					// Orders loaded or created earlier may lack the broker id, so it is filled in
					// here.
					if (order.GetSmartId() == null)
						order.SetSmartId(brokerRef);

					switch (state)
					{
						case StOrder_State.StOrder_State_ContragentReject:
							order.Status = OrderStatus.NotAcceptedByManager;
							order.State = OrderStates.Failed;
							break;
						case StOrder_State.StOrder_State_Submited:
							order.Status = OrderStatus.SentToServer;
							break;
						case StOrder_State.StOrder_State_Pending:
							order.Status = OrderStatus.ReceiveByServer;

							if (order.Type == OrderTypes.Conditional)
								order.State = OrderStates.Active;

							break;
						case StOrder_State.StOrder_State_Open:
							order.Status = OrderStatus.Accepted;
							order.Time = time;

							// An opened conditional order that already has an exchange id counts
							// as triggered, so it is Done rather than Active.
							if (order.Type == OrderTypes.Conditional && extOrderId != 0)
								order.State = OrderStates.Done;
							else
								order.State = OrderStates.Active;

							break;
						case StOrder_State.StOrder_State_Expired:
							order.State = OrderStates.Done;
							break;
						case StOrder_State.StOrder_State_Cancel:
							order.State = OrderStates.Done;
							order.CancelTime = time;
							break;
						case StOrder_State.StOrder_State_Filled:
							order.State = OrderStates.Done;
							break;
						case StOrder_State.StOrder_State_Partial:
							if (order.State == OrderStates.None)
								order.State = OrderStates.Active;
							break;
						case StOrder_State.StOrder_State_ContragentCancel:
							order.Status = OrderStatus.CanceledByManager;
							order.State = OrderStates.Failed;
							break;
						case StOrder_State.StOrder_State_SystemReject:
							order.Status = OrderStatus.NotDone;
							order.State = OrderStates.Failed;
							break;
						case StOrder_State.StOrder_State_SystemCancel:
							order.Status = OrderStatus.GateError;
							order.State = OrderStates.Failed;
							break;
						default:
							throw new ArgumentOutOfRangeException();
					}

					order.SetSmartClientCode(clientCode);
					order.NotifyChanged();
					// The balance is set after NotifyChanged.
					order.Balance = balance;

					// A conditional order with an exchange id is always Done, and its DerivedOrder
					// is resolved from that id.
					if (order.Type == OrderTypes.Conditional && extOrderId != 0)
					{
						order.State = OrderStates.Done;
						order.DerivedOrder = GetDerivedOrder(extOrderId, order, (o, derived) => o.DerivedOrder = derived);
					}

					_isOrdersChanged = true;

					// The replaced order's change is raised only for a newly adopted,
					// non-conditional order.
					if (isNew && order.Type != OrderTypes.Conditional && replacedOrder != null)
						RaiseOrderChanged(replacedOrder);
				});
			});

			// Decided under the _waitForOrderId lock. Once this trader has placed orders, an
			// update whose ref is not yet in _orders is parked until OnWrapperNewOrder binds it.
			// Before any placement, updates run at once.
			var canProcess = _waitForOrderId.SyncGet(d =>
			{
				if (_hasRegisteredOrders && !_orders.ContainsKey(brokerRef))
				{
					d[brokerRef] = process;
					return false;
				}

				return true;
			});

			if (canProcess)
				process();
		}

		private void OnWrapperQuoteChanged(string smartId, int row, int rowCount, double bid, int bidVolume, double ask, int askVolume)
		{
			var security = _registeredSecurities.TryGetValue(smartId);

			if (security == null)
				return;

			// Rows accumulate in the scratch book. The published depth is replaced only after the
			// last row arrives.
			var depth = GetMarketDepth(security);
			var tempDepth = _marketDepths.SafeAdd(security, GetNewMarketDepth);

			// Row 0 starts a new snapshot, so the scratch book is emptied first.
			if (row == 0)
				tempDepth.Update(new Quote[0]);

			try
			{
				// The scratch book is trimmed when it holds more levels than the snapshot has
				// rows.
				if (tempDepth.Depth > rowCount)
					tempDepth.Decrease(rowCount);

				// A zero price means that side has no quote on this row.
				if (bid != 0)
				{
					tempDepth.AddQuote(new Quote
					{
						Security = security,
						OrderDirection = OrderDirections.Buy,
						Price = bid,
						Volume = bidVolume
					});
				}

				if (ask != 0)
				{
					tempDepth.AddQuote(new Quote
					{
						Security = security,
						OrderDirection = OrderDirections.Sell,
						Price = ask,
						Volume = askVolume
					});
				}
			}
			finally
			{
				// Runs in finally, so the snapshot is still published on the last row even if
				// adding a quote throws. With rowCount 10, this happens at row 9.
				if (row + 1 == rowCount)
				{
					depth.Update(tempDepth.Bids, tempDepth.Asks, true);
					RaiseQuotesChanged(new[] { depth });
					ApplyHacks(security, GetMarketDepth(security));
				}
			}
		}

		/// <summary>
		/// Returns the broker id stored on the order. It throws if the order is null, has no
		/// ExtensionInfo, or has no id.
		/// </summary>
		private static string GetOrderSmartId(Order order)
		{
			if (order == null)
				throw new ArgumentNullException(nameof(order));

			if (order.ExtensionInfo == null)
				throw new ArgumentException(ResourceStrings.Lookup(1352993899), nameof(order));

			var smartId = order.GetSmartId();

			if (smartId == null)
				throw new ArgumentException(ResourceStrings.Lookup(1352994022));

			return smartId;
		}

		private void BindOrder(Order order, string smartId)
		{
			// The id is stored on the order before the order is added under it. Several orders can
			// share one id, as in re-registration.
			order.SetSmartId(smartId);
			order.NotifyChanged();
			_orders.Add(smartId, order);
		}

		private IEnumerable<Order> GetOrdersBySmartId(string smartId)
		{
			// An id with no entry throws instead of returning an empty result.
			var orders = _orders[smartId];

			if (orders == null)
				throw new InvalidOperationException(ResourceStrings.Lookup(1352994099).Put(smartId));

			return orders;
		}

		private Order GetLastOrderBySmartId(string smartId)
		{
			return GetOrdersBySmartId(smartId).Last();
		}

		private static string CreateSecurityId(string code, string securityClass, Exchange exchange)
		{
			if (exchange == Exchange.Rts)
				securityClass = ResourceStrings.Lookup(1352994212);

			return code + ResourceStrings.Lookup(1352994222) + securityClass;
		}

		private RefPair<SecurityTypes, Exchange> GetSecurityClassInfo(string securityClass)
		{
			if (securityClass.IsEmpty())
				throw new ArgumentNullException(nameof(securityClass));

			// Empty classes throw. Classes not in SecurityClassInfo get _dummyRefPair.
			return SecurityClassInfo.TryGetValue(securityClass) ?? _dummyRefPair;
		}

		/// <summary>
		/// Reads a required child element and throws if it is missing. For a nullable T, empty text
		/// gives null: a CancelTime element saved from a null value is empty, so DateTime? reads
		/// back as null, while other text is parsed as the underlying type.
		/// </summary>
		private static T GetValue<T>(XContainer element, string name)
		{
			if (element == null)
				throw new ArgumentNullException(nameof(element));

			if (name.IsEmpty())
				throw new ArgumentNullException(nameof(name));

			var child = element.Element(name);

			if (child == null)
				throw new ArgumentException(ResourceStrings.Lookup(1352994199).Put(name));

			if (typeof(T).IsNullable())
			{
				if (!child.Value.IsEmpty())
					return child.Value.To(typeof(T).GetUnderlyingType()).To<T>();

				return ((object)null).To<T>();
			}

			return child.Value.To<T>();
		}

		private Order LoadOrder(XElement element)
		{
			// Reads the element names that OnSmartDispatcherSave writes. ExtensionInfo holds the
			// broker id.
			var order = EntityFactory.CreateOrder(GetValue<long>(element, "Id"));

			order.TransactionId = GetValue<long>(element, "TransactionId");
			order.Direction = GetValue<OrderDirections>(element, "Direction");
			order.Portfolio = GetPortfolio(GetValue<string>(element, "Portfolio"));
			order.Time = GetValue<DateTime>(element, "Time");
			order.Price = GetValue<double>(element, "Price");
			order.State = GetValue<OrderStates>(element, "State");
			order.Balance = GetValue<int>(element, "Balance");
			order.Volume = GetValue<int>(element, "Volume");
			order.Security = GetSecurity(GetValue<string>(element, "SecurityId"));
			order.Type = GetValue<OrderTypes>(element, "Type");

			order.InitializationTime = GetValue<DateTime>(element, "InitializationTime");
			order.Status = GetValue<OrderStatus?>(element, "Status");

			if (order.ExtensionInfo == null)
				order.ExtensionInfo = new Dictionary<object, object>();

			order.SetSmartId(GetValue<string>(element, "ExtensionInfo"));

			order.Comment = GetValue<string>(element, "Comment");
			order.CancelTime = GetValue<DateTime?>(element, "CancelTime");

			// Only conditional orders need the StopCondition element and a possible
			// DerivedOrderId.
			if (order.Type == OrderTypes.Conditional)
			{
				var stopConditionElement = element.Element("StopCondition");

				if (stopConditionElement == null)
					throw new InvalidOperationException(ResourceStrings.Lookup(1352993582));

				order.StopCondition = new SmartStopCondition
				{
					IsOneDay = GetValue<bool>(stopConditionElement, "IsOneDay"),
					StopPrice = GetValue<double>(stopConditionElement, "StopPrice")
				};

				var derivedOrderId = GetValue<long?>(element, "DerivedOrderId");

				if (derivedOrderId != null)
					order.DerivedOrder = GetDerivedOrder(derivedOrderId.Value, order, (ord, derive) => ord.DerivedOrder = derive);
			}

			return order;
		}

		private void RestoreOrder(Order order)
		{
			// The loaded order is returned from the first callback, so GetOrder receives it as is.
			// No further update is applied.
			GetOrder(order.Id, id => order, o => { });
		}

		private static MarketDepth GetNewMarketDepth(Security s)
		{
			return new MarketDepth(s);
		}

		private static void ApplyHacks(Security security, MarketDepth depth)
		{
			if (security == null)
				throw new ArgumentNullException(nameof(security));

			if (depth == null)
				throw new ArgumentNullException(nameof(depth));

			// When the best prices match, the volume is copied from the book. The quote is then
			// assigned back to the property so its setter runs again.
			if (security.BestBid.Price == depth.BestBid.Price)
			{
				security.BestBid.Volume = depth.BestBid.Volume;
				security.BestBid = security.BestBid;
			}

			if (security.BestAsk.Price == depth.BestAsk.Price)
			{
				security.BestAsk.Volume = depth.BestAsk.Volume;
				security.BestAsk = security.BestAsk;
			}
		}

		/// <summary>
		/// Reads the token stored by RegisterHistoryData for this security and time frame.
		/// </summary>
		private SmartCandleToken GetToken(Security security, SmartTimeFrames timeFrame)
		{
			return _tokens[new KeyValuePair<Security, SmartTimeFrames>(security, timeFrame)];
		}

		private void ProcessSecurity(string smartId, Action<Security> action)
		{
			// A known security runs the action at once. Otherwise the action is parked until
			// OnWrapperNewSecurity delivers that smart id.
			var security = _registeredSecurities.TryGetValue(smartId);

			if (security == null)
			{
				_waitSecurties.Add(smartId, action);
				return;
			}

			action(security);
		}

		protected override void DisposeManaged()
		{
			// Timers stop first. Export is stopped only when connected, and a failure there is
			// reported rather than thrown, so the wrapper and dispatcher are still disposed.
			NewPortfolios -= RegisterPortfolios;

			_realTimeCandlesTimer.Dispose();
			IsAutoSaveOrders = false;

			try
			{
				if (IsConnected)
					StopExport();
			}
			catch (Exception ex)
			{
				RaiseProcessDataError(ex);
			}

			Wrapper.Dispose();
			Wrapper.NewSecurity -= OnWrapperNewSecurity;
			Wrapper.SecurityChanged -= OnWrapperSecurityChanged;

			Wrapper.NewPortfolio -= OnWrapperNewPortfolio;
			Wrapper.PortfolioChanged -= OnWrapperPortfolioChanged;
			Wrapper.PositionChanged -= OnWrapperPositionChanged;

			Wrapper.QuoteChanged -= OnWrapperQuoteChanged;

			Wrapper.NewTrade -= OnWrapperNewTrade;
			Wrapper.NewMyTrade -= OnWrapperNewMyTrade;
			Wrapper.NewHistoryTrade -= OnWrapperNewHistoryTrade;

			Wrapper.NewBar -= OnWrapperNewBar;

			Wrapper.NewOrder -= OnWrapperNewOrder;
			Wrapper.OrderFailed -= OnWrapperOrderFailed;
			Wrapper.OrderCancelFailed -= OnWrapperOrderCancelFailed;
			Wrapper.OrderChanged -= OnWrapperOrderChanged;

			Wrapper.Connected -= OnWrapperConnected;
			Wrapper.Disconnected -= OnWrapperDisconnected;
			Wrapper.ConnectionError -= OnWrapperConnectionError;

			_dispatcher.Dispose();

			base.DisposeManaged();
		}

		private void OnWrapperConnected()
		{
			RaiseConnected();
		}

		private void OnWrapperDisconnected()
		{
			// A lost connection or a connection error clears the export flag before the event is
			// raised.
			IsExportRunning = false;
			RaiseDisconnected();
		}

		private void OnWrapperConnectionError(Exception error)
		{
			IsExportRunning = false;
			RaiseConnectionError(error);
		}

		private void RequestFinishedCandles()
		{
			// Nothing is requested while disconnected, and each token's start time stays put.
			if (!IsConnected)
				return;

			_realTimeTokens.SyncDo(d =>
			{
				foreach (var pair in d.ToArray())
				{
					var token = pair.Key;
					var timeFrame = (SmartTimeFrames)token.Arg;

					var lastCandleTime = pair.Value;
					var endCandleTime = lastCandleTime + (TimeSpan)timeFrame;

					// At most one finished candle per token is requested per tick. A 1-minute
					// token at 10:00 with MarketTime 10:01:30 requests 10:00 to 10:01 and stores
					// 10:01. The next candle waits until MarketTime passes 10:02.
					if (endCandleTime < MarketTime)
					{
						RegisterHistoryData(token.Security, timeFrame, new Range<DateTime>(lastCandleTime, endCandleTime));
						d[token] = endCandleTime;
					}
				}
			});
		}

		private void OnSmartDispatcherSave()
		{
			lock (_ordersFileLock)
			{
				// Writes only when orders changed after the last save and the first security batch
				// has finished.
				if (_isOrdersChanged && _isFirstOrderFound)
				{
					_isOrdersChanged = false;

					// Orders are sorted by transaction id. A missing stop condition gives an empty
					// StopCondition element, and a null CancelTime or DerivedOrder gives empty
					// text, which GetValue reads back as null.
					XElement doc = new XElement("OrderList", Orders.OrderBy(_ => _.TransactionId).Select(ord => new XElement("Order",
							new XElement("Id", ord.Id),
							new XElement("TransactionId", ord.TransactionId),
							new XElement("Direction", ord.Direction),
							new XElement("Portfolio", ord.Portfolio.Name),
							new XElement("Time", ord.Time),
							new XElement("Price", ord.Price.ToString()),
							new XElement("State", ord.State),
							new XElement("Balance", ord.Balance),
							new XElement("Volume", ord.Volume),
							new XElement("SecurityId", ord.Security.Id),
							new XElement("Type", ord.Type),
							new XElement("StopCondition", ord.StopCondition == null ? new XElement[0] : new[]
							{
								new XElement("IsOneDay", ((SmartStopCondition)ord.StopCondition).IsOneDay),
								new XElement("StopPrice", ((SmartStopCondition)ord.StopCondition).StopPrice.ToString())
							}),
							new XElement("InitializationTime", ord.InitializationTime),
							new XElement("Status", ord.Status),
							new XElement("ExtensionInfo", ord.GetSmartId() ?? string.Empty),
							new XElement("Comment", ord.Comment),
							new XElement("CancelTime", ord.CancelTime),
							new XElement("DerivedOrderId", ord.DerivedOrder != null ? ord.DerivedOrder.Id.ToString() : string.Empty)
						)));

					new XDocument(doc).Save("Orders.xml");
				}
			}
		}

		/// <summary>
		/// Keeps the SmartTimeFrames value in the base token's Arg. GetTimeFrame casts it back.
		/// </summary>
		private sealed class SmartCandleToken : CandleToken
		{
			public SmartCandleToken(Type candleType, Security security, SmartTimeFrames timeFrame)
				: base(candleType, security, timeFrame)
			{
			}

			public SmartTimeFrames GetTimeFrame()
			{
				return (SmartTimeFrames)Arg;
			}
		}
	}
}
