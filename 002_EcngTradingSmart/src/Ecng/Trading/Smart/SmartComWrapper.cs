/*
 * Wraps a SmartCOM server object for SmartTrader. The outgoing methods call the server with the
 * trader's values. Each server callback becomes one of this class's events. Every callback is
 * first packed into an action and passed, with the token SmartCom, to the event handler given at
 * construction, which then runs it. So the event fires, and the argument conversions happen, only
 * when that handler chooses. All handlers are attached in the constructor, before Connect can be
 * called. Disconnect marks a disconnect as requested, and the server's Disconnected callback reads
 * and clears that mark to choose between Disconnected and ConnectionError.
 */
namespace Ecng.Trading.Smart
{
	using System;
	using System.Globalization;

	using Ecng.Common;
	using Ecng.Trading.BusinessEntities;

	using StClientLib;

	using Wintellect.PowerCollections;

	/// <summary>
	/// The SmartCOM server as <see cref="SmartTrader"/> sees it: its calls in the trader's terms, and its events handed, in order, to the trader's event handler.
	/// </summary>
	public sealed class SmartComWrapper : Disposable
	{
		/// <summary>
		/// Every action from this instance reaches the event handler with this one token, whatever
		/// callback produced it.
		/// </summary>
		private const string _token = "SmartCom";

		private readonly SmartTrader _trader;
		/// <summary>
		/// Receives each callback as an unrun action plus the token. It decides where and when the
		/// action runs, so no event here fires on the server's callback thread unless the handler
		/// runs it there.
		/// </summary>
		private readonly Action<Action, string> _eventHandler;
		/// <summary>
		/// Created with the wrapper. DisposeManaged sets it to null, which is why IsConnected
		/// checks for null.
		/// </summary>
		private StServerClass _server = new StServerClass();
		/// <summary>
		/// True only between a Disconnect made while connected and the next Disconnected callback
		/// from the server.
		/// </summary>
		private bool _isDisconnecting;

		public SmartComWrapper(SmartTrader trader, Action<Action, string> eventHandler)
		{
			_trader = trader ?? throw new ArgumentNullException(nameof(trader));
			_eventHandler = eventHandler ?? throw new ArgumentNullException(nameof(eventHandler));

			// An event with no subscribers is skipped by the null-conditional invoke when the
			// action runs, not when the callback arrives.
			_server.Connected += () => Handle(() => Connected?.Invoke());
			_server.Disconnected += OnServerDisconnected;
			// The event receives longName before shortName and type after extId. A default expiry
			// becomes null rather than a real date.
			_server.AddSymbol += (row, rowCount, symbol, shortName, longName, type, decimals, lotSize, stepPrice, step, extId, exchName, expiry, daysBeforeExpiry, strike)
				=> Handle(() => NewSecurity?.Invoke(row, rowCount, symbol, longName, shortName, exchName, decimals, lotSize, stepPrice, step, extId, type, expiry == default ? null : expiry, strike));
			// One quote update yields a last Trade built from last, size and time, a buy Quote
			// from bid and a sell Quote from ask. goBase is passed once alone and once paired with
			// goBaseBacked. The price limits are paired low first, as (lowLimit, highLimit).
			_server.UpdateQuote += (symbol, time, open, high, low, close, last, volume, size, bid, ask, bidSize, askSize, openInt, goBuy, goSell, goBase, goBaseBacked, highLimit, lowLimit, tradingStatus, volatility, theorPrice)
				=> Handle(() => SecurityChanged?.Invoke(symbol, new Trade { Price = last, Volume = (int)size, Time = time }, open, high, low, close, (int)openInt,
					new Quote { Price = bid, Volume = (int)bidSize, OrderDirection = OrderDirections.Buy }, new Quote { Price = ask, Volume = (int)askSize, OrderDirection = OrderDirections.Sell },
					goBase, new Pair<double, double>(goBuy, goSell), new Pair<double, double>(goBase, goBaseBacked), new Pair<double, double>(lowLimit, highLimit), tradingStatus));
			_server.AddPortfolio += (row, rowCount, name, exchange) => Handle(() => NewPortfolio?.Invoke(row, rowCount, name, exchange));
			_server.SetPortfolio += (name, cash, leverage, commission, saldo) => Handle(() => PortfolioChanged?.Invoke(name, cash, leverage, commission, saldo));
			_server.UpdatePosition += (name, symbol, avgPrice, amount, planned) => Handle(() => PositionChanged?.Invoke(name, symbol, avgPrice, (int)amount, (int)planned));
			_server.UpdateBidAsk += (symbol, row, rowCount, bid, bidSize, ask, askSize) => Handle(() => QuoteChanged?.Invoke(symbol, row, rowCount, bid, (int)bidSize, ask, (int)askSize));
			// ToLong runs inside the action. So a trade number that is not a plain integer throws
			// when the handler runs the action, not inside the server callback.
			_server.AddTick += (symbol, time, price, volume, tradeNo, action) => Handle(() => NewTrade?.Invoke(symbol, time, price, (int)volume, ToLong(tradeNo), action));
			_server.AddTrade += (name, symbol, orderNo, price, amount, time, tradeNo) => Handle(() => NewMyTrade?.Invoke(name, symbol, ToLong(orderNo), price, (int)amount, time, ToLong(tradeNo)));
			_server.AddTickHistory += (row, rowCount, symbol, time, price, volume, tradeNo, action) => Handle(() => NewHistoryTrade?.Invoke(row, rowCount, symbol, time, price, (int)volume, ToLong(tradeNo), action));
			// SmartTimeFrames.Get returns null for an interval it does not list, and the bar is
			// then raised with a null time frame.
			_server.AddBar += (row, rowCount, symbol, interval, time, open, high, low, close, volume, openInt) => Handle(() => NewBar?.Invoke(row, rowCount, symbol, SmartTimeFrames.Get(interval), time, open, high, low, close, (int)volume));
			_server.OrderSucceeded += (cookie, orderId) => Handle(() => NewOrder?.Invoke(cookie, orderId));
			_server.OrderFailed += (cookie, orderId, reason) => Handle(() => OrderFailed?.Invoke(cookie, orderId, reason));
			_server.OrderCancelFailed += orderId => Handle(() => OrderCancelFailed?.Invoke(orderId));
			// The event's volume is the full amount and its balance is amount minus filled, so
			// amount 10 with 3 filled gives 7. The bool is true only for day validity; any other
			// validity gives false.
			_server.UpdateOrder += (name, symbol, state, action, type, validity, price, amount, stop, filled, time, orderId, orderNo, statusMask, cookie)
				=> Handle(() => OrderChanged?.Invoke(name, symbol, state, action, type, validity == StOrder_Validity.StOrder_Validity_Day, price, (int)amount, stop, (int)(amount - filled), time, orderId, ToLong(orderNo), cookie));
		}

		public event Action<int, int, string, string, string, string, int, int, double, double, string, string, DateTime?, double> NewSecurity;
		public event Action<string, Trade, double, double, double, double, int, Quote, Quote, double, Pair<double, double>, Pair<double, double>, Pair<double, double>, int> SecurityChanged;
		public event Action<int, int, string, string> NewPortfolio;
		public event Action<string, double, double, double, double> PortfolioChanged;
		public event Action<string, string, double, int, int> PositionChanged;
		public event Action<string, int, int, double, int, double, int> QuoteChanged;
		public event Action<string, DateTime, double, int, long, StOrder_Action> NewTrade;
		public event Action<string, string, long, double, int, DateTime, long> NewMyTrade;
		public event Action<int, int, string, DateTime, double, int, long, StOrder_Action> NewHistoryTrade;
		public event Action<int, int, string, SmartTimeFrames, DateTime, double, double, double, double, int> NewBar;
		public event Action<int, string> NewOrder;
		public event Action<int, string, string> OrderFailed;
		public event Action<string> OrderCancelFailed;
		public event Action<string, string, StOrder_State, StOrder_Action, StOrder_Type, bool, double, int, double, int, DateTime, string, long, int> OrderChanged;
		public event Action Connected;
		public event Action Disconnected;
		public event Action<Exception> ConnectionError;

		/// <summary>
		/// False after disposal, because DisposeManaged sets _server to null. Otherwise it asks the
		/// server.
		/// </summary>
		public bool IsConnected => _server != null && _server.IsConnected();

		private void Handle(Action action)
		{
			_eventHandler(action, _token);
		}

		/// <summary>
		/// Trade and order numbers arrive as strings. The invariant culture keeps parsing
		/// independent of the machine's locale. A non-numeric value throws FormatException, and a
		/// value beyond long's range throws OverflowException.
		/// </summary>
		private static long ToLong(string value)
		{
			return long.Parse(value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// A disconnect the trader asked for is reported as such; any other (a refused login, a lost link) is a connection error.
		/// </summary>
		private void OnServerDisconnected(string reason)
		{
			// The flag is cleared before Disconnected is raised, so a later unrequested disconnect
			// is again reported as a connection error.
			if (_isDisconnecting)
			{
				_isDisconnecting = false;
				Handle(() => Disconnected?.Invoke());
			}
			else
				Handle(() => ConnectionError?.Invoke(new InvalidOperationException(reason)));
		}

		public void Connect()
		{
			// Host and port come from the trader's Address. The port is cast to ushort without a
			// check, so a value above 65535 wraps; for example, 70000 becomes 4464.
			_server.connect(_trader.Address.Address.ToString(), (ushort)_trader.Address.Port, _trader.Login, _trader.Password);
		}

		public void Disconnect()
		{
			// Set from IsConnected, so calling Disconnect while not connected leaves the flag
			// false, and any Disconnected callback that follows is reported as a ConnectionError.
			_isDisconnecting = IsConnected;
			_server.disconnect();
		}

		public void StartExport()
		{
			// Asks for the security list and the portfolio list. The answers come back through the
			// AddSymbol and AddPortfolio handlers attached in the constructor.
			_server.GetSymbols();
			_server.GetPrortfolioList();
		}

		public void RegisterOrder(string portfolio, string smartId, StOrder_Action action, StOrder_Type type, bool isOneDay, double price, int volume, double stopPrice, int cookie)
		{
			// isOneDay selects day validity; false selects good-till-cancelled.
			_server.PlaceOrder(portfolio, smartId, action, type, isOneDay ? StOrder_Validity.StOrder_Validity_Day : StOrder_Validity.StOrder_Validity_Gtc, price, volume, stopPrice, cookie);
		}

		public void ReRegisterOrder(string portfolio, double price, string orderSmartId)
		{
			// Only the price is sent; volume and the other order fields stay as the server holds
			// them.
			_server.MoveOrder(portfolio, orderSmartId, price);
		}

		public void CancelOrder(string portfolio, string smartId, string orderSmartId)
		{
			_server.CancelOrder(portfolio, smartId, orderSmartId);
		}

		public void CancelAllOrders()
		{
			_server.CancelAllOrders();
		}

		/// <summary>
		/// Each Register or UnRegister method is one server Listen or Cancel call for the same id.
		/// Nothing here tracks which subscriptions are active, so repeated or unmatched calls go
		/// straight to the server.
		/// </summary>
		public void RegisterSecurity(string smartId) => _server.ListenQuotes(smartId);
		public void UnRegisterSecurity(string smartId) => _server.CancelQuotes(smartId);
		public void RegisterQuotes(string smartId) => _server.ListenBidAsks(smartId);
		public void UnRegisterQuotes(string smartId) => _server.CancelBidAsks(smartId);
		public void RegisterTrades(string smartId) => _server.ListenTicks(smartId);
		public void UnRegisterTrades(string smartId) => _server.CancelTicks(smartId);
		public void RegisterPortfolio(string name) => _server.ListenPortfolio(name);
		public void UnRegisterPortfolio(string name) => _server.CancelPortfolio(name);

		public void RegisterHistoryTrades(string smartId, DateTime from, int count)
		{
			_server.GetTrades(smartId, from, count);
		}

		/// <summary>A negative count reads forward from the time.</summary>
		public void RegisterHistoryBars(string smartId, SmartTimeFrames timeFrame, DateTime from, int count)
		{
			// timeFrame.Interval is the server's own enum value, so every SmartTimeFrames
			// instance, Tick included, passes through unchanged.
			_server.GetBars(smartId, timeFrame.Interval, from, count);
		}

		/// <summary>
		/// Drops the server object without detaching its handlers: the event provider's last detach releases its connection point as a COM object, which a managed server is not.
		/// </summary>
		protected override void DisposeManaged()
		{
			// Disconnect has to run before _server is cleared, since it calls the server. It runs
			// only while connected, so the flag it sets marks the coming disconnect as requested.
			if (IsConnected)
				Disconnect();

			_server = null;
			base.DisposeManaged();
		}
	}
}
