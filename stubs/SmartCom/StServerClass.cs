// Stand-in for the SmartCOM server object (StClientLib.StServerClass), in process: it keeps simulated securities,
// an account with its portfolio, order books and a tick history (smartcom.csv), fills orders against its own books
// and raises its events through the type library's event provider, as the COM server does through its connection point.
namespace StClientLib
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Net;
	using System.Runtime.InteropServices;
	using System.Runtime.InteropServices.ComTypes;

	/// <summary>
	/// The SmartCOM server: accepts one account on a loopback address, serves its securities, books and history, and fills orders against its books.
	/// </summary>
	public class StServerClass : IStServer, _IStClient_Event, IConnectionPointContainer
	{
		private sealed class Level
		{
			public double Price;
			public double Volume;
		}

		private sealed class Tick
		{
			public DateTime Time;
			public double Price;
			public double Volume;
			public long No;
			public StOrder_Action Action;
		}

		private sealed class Symbol
		{
			public string[] Row;
			public double Step, LowLimit, HighLimit, MarginBuy, MarginSell;
			public readonly List<Level> Bids = new List<Level>();
			public readonly List<Level> Asks = new List<Level>();
			public readonly List<Tick> Ticks = new List<Tick>();
			public double Position, AveragePrice;
		}

		private sealed class ServerOrder
		{
			public string Portfolio, Symbol, Id;
			public long No;
			public StOrder_Action Action;
			public StOrder_Type Type;
			public StOrder_Validity Validity;
			public double Price, Amount, Stop, Filled;
			public int Cookie;
			public bool IsBuy => Action == StOrder_Action.StOrder_Action_NewBuy || Action == StOrder_Action.StOrder_Action_ChangeBuy;
			public bool IsStop => Type == StOrder_Type.StOrder_Type_Stop || Type == StOrder_Type.StOrder_Type_StopLimit || Type == StOrder_Type.StOrder_Type_StopMarket;
		}

		private sealed class ConnectionPoint : IConnectionPoint
		{
			public readonly Dictionary<int, _IStClient> Sinks = new Dictionary<int, _IStClient>();
			private int _lastCookie;

			public void Advise(object pUnkSink, out int pdwCookie)
			{
				lock (Sinks)
					Sinks.Add(pdwCookie = ++_lastCookie, (_IStClient)pUnkSink);
			}

			public void Unadvise(int dwCookie)
			{
				lock (Sinks)
					Sinks.Remove(dwCookie);
			}

			/// <summary>
			/// Both throw here, while the COM contract of IConnectionPoint has every connection
			/// point report its interface id and its container.
			/// </summary>
			public void GetConnectionInterface(out Guid pIID) => throw new NotSupportedException();
			public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) => throw new NotSupportedException();
			public void EnumConnections(out IEnumConnections ppEnum) => throw new NotSupportedException();
		}

		private readonly object _sync = new object();
		private readonly ConnectionPoint _point = new ConnectionPoint();
		private readonly Dictionary<string, Symbol> _symbols = new Dictionary<string, Symbol>();
		private readonly List<ServerOrder> _activeOrders = new List<ServerOrder>();
		private readonly HashSet<string> _quotes = new HashSet<string>(), _bidAsks = new HashSet<string>(), _ticks = new HashSet<string>(), _portfolios = new HashSet<string>();
		private readonly string[] _account;
		private double _cash;
		private long _lastOrderNo, _lastTradeNo;
		private bool _isConnected;
		private _IStClient_EventProvider _events;

		/// <summary>
		/// Reads the account and the securities from smartcom.csv beside the assembly and builds each security's book and three days of minute ticks ending at its price.
		/// </summary>
		public StServerClass()
		{
			// The fixed seed makes the generated history the same on every run, whereas SmartCOM
			// returns recorded exchange history.
			var random = new Random(1);

			foreach (var row in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "smartcom.csv")).Skip(1).Select(l => l.Split(',')))
			{
				if (row[0] == "account")
				{
					_account = row;
					_cash = Parse(row[5]);
					continue;
				}

				var symbol = new Symbol { Row = row, Step = Parse(row[9]), LowLimit = Parse(row[11]), HighLimit = Parse(row[12]), MarginBuy = Parse(row[13]), MarginSell = Parse(row[14]) };
				var price = Parse(row[10]);

				for (var i = 1; i <= 5; i++)
				{
					symbol.Bids.Add(new Level { Price = Math.Round(price - i * symbol.Step, 6), Volume = 10 * i });
					symbol.Asks.Add(new Level { Price = Math.Round(price + i * symbol.Step, 6), Volume = 10 * i });
				}

				var time = DateTime.Now.AddSeconds(-DateTime.Now.Second).AddMilliseconds(-DateTime.Now.Millisecond);

				for (var i = 0; i < 3 * 1440; i++, time = time.AddMinutes(-1), price = Math.Round(price + random.Next(-2, 3) * symbol.Step, 6))
					symbol.Ticks.Insert(0, new Tick { Time = time, Price = price, Volume = random.Next(1, 10), Action = random.Next(2) == 0 ? StOrder_Action.StOrder_Action_NewBuy : StOrder_Action.StOrder_Action_NewSell });

				symbol.Ticks.ForEach(t => t.No = ++_lastTradeNo);
				_symbols.Add(row[1], symbol);
			}
		}

		private static double Parse(string value)
		{
			return value.Length == 0 ? 0 : double.Parse(value, CultureInfo.InvariantCulture);
		}

		private _IStClient_Event Events => _events ??= new _IStClient_EventProvider(this);

		private void Raise(Action<_IStClient> call)
		{
			_IStClient[] sinks;

			lock (_point.Sinks)
				sinks = _point.Sinks.Values.ToArray();

			foreach (var sink in sinks)
				call(sink);
		}

		void IConnectionPointContainer.FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
		{
			if (riid != typeof(_IStClient).GUID)
				throw new COMException("No such connection point.", unchecked((int)0x80040200));

			ppCP = _point;
		}

		void IConnectionPointContainer.EnumConnectionPoints(out IEnumConnectionPoints ppEnum) => throw new NotSupportedException();

		public void connect(string ip, ushort port, string login, string password)
		{
			lock (_sync)
			{
				if (_isConnected)
					return;

				// The stand-in serves this machine only, and one account.
				if (!IPAddress.TryParse(ip, out var address) || !IPAddress.IsLoopback(address))
					Raise(s => s.Disconnected("The server listens on 127.0.0.1 only."));
				else if (login != _account[1] || password != _account[2])
					Raise(s => s.Disconnected("Wrong login or password."));
				else
				{
					_isConnected = true;
					Raise(s => s.Connected());
				}
			}
		}

		public void disconnect()
		{
			lock (_sync)
			{
				if (!_isConnected)
					return;

				_isConnected = false;
				_quotes.Clear();
				_bidAsks.Clear();
				_ticks.Clear();
				_portfolios.Clear();
				Raise(s => s.Disconnected(string.Empty));
			}
		}

		public bool IsConnected()
		{
			return _isConnected;
		}

		private Symbol GetSymbol(string symbol)
		{
			if (!_isConnected)
				throw new InvalidOperationException("Not connected.");

			return _symbols.TryGetValue(symbol, out var value) ? value : null;
		}

		public void GetSymbols()
		{
			lock (_sync)
			{
				GetSymbol(string.Empty);
				var row = 0;

				foreach (var s in _symbols.Values)
				{
					var r = s.Row;
					var expiry = r[15].Length == 0 ? DateTime.MinValue : DateTime.ParseExact(r[15], "yyyy-MM-dd", CultureInfo.InvariantCulture);
					var index = row++;
					Raise(sink => sink.AddSymbol(index, _symbols.Count, r[1], r[2], r[3], r[4], int.Parse(r[6], CultureInfo.InvariantCulture), int.Parse(r[7], CultureInfo.InvariantCulture), Parse(r[8]), s.Step, r[2], r[5], expiry, expiry == DateTime.MinValue ? 0 : (expiry - DateTime.Today).TotalDays, Parse(r[16])));
				}
			}
		}

		public void GetPrortfolioList()
		{
			lock (_sync)
			{
				GetSymbol(string.Empty);
				Raise(s => s.AddPortfolio(0, 1, _account[3], _account[4]));
			}
		}

		public void ListenQuotes(string symbol) => Listen(_quotes, symbol, true, SendQuote);
		public void CancelQuotes(string symbol) => Listen(_quotes, symbol, false, null);
		public void ListenBidAsks(string symbol) => Listen(_bidAsks, symbol, true, SendBook);
		public void CancelBidAsks(string symbol) => Listen(_bidAsks, symbol, false, null);
		/// <summary>
		/// Ticks reach a listener only from fills of this server's own orders in Match, while
		/// SmartCOM streams every trade of the market.
		/// </summary>
		public void ListenTicks(string symbol) => Listen(_ticks, symbol, true, null);
		public void CancelTicks(string symbol) => Listen(_ticks, symbol, false, null);

		private void Listen(HashSet<string> set, string symbol, bool isListen, Action<string, Symbol> send)
		{
			lock (_sync)
			{
				var s = GetSymbol(symbol);

				if (s == null)
					return;

				if (!isListen)
					set.Remove(symbol);
				else if (set.Add(symbol))
					send?.Invoke(symbol, s);
			}
		}

		public void ListenPortfolio(string portfolio)
		{
			lock (_sync)
			{
				GetSymbol(string.Empty);

				if (portfolio == _account[3] && _portfolios.Add(portfolio))
					SendPortfolio();
			}
		}

		public void CancelPortfolio(string portfolio)
		{
			lock (_sync)
				_portfolios.Remove(portfolio);
		}

		private void SendQuote(string name, Symbol s)
		{
			var today = s.Ticks.Where(t => t.Time.Date == DateTime.Today).ToArray();
			var last = s.Ticks[s.Ticks.Count - 1];
			var bid = s.Bids.FirstOrDefault() ?? new Level();
			var ask = s.Asks.FirstOrDefault() ?? new Level();
			double open = 0, high = 0, low = 0;

			if (today.Length > 0)
			{
				open = today[0].Price;
				high = today.Max(t => t.Price);
				low = today.Min(t => t.Price);
			}

			Raise(sink => sink.UpdateQuote(name, last.Time, open, high, low, last.Price, last.Price, today.Sum(t => t.Volume), last.Volume, bid.Price, ask.Price, bid.Volume, ask.Volume, 0, s.MarginBuy, s.MarginSell, s.MarginBuy, s.MarginBuy, s.HighLimit, s.LowLimit, 0, 0, last.Price));
		}

		private void SendBook(string name, Symbol s)
		{
			// Row by row, best first; a price of 0 leaves that side of the row empty.
			var rows = Math.Max(1, Math.Max(s.Bids.Count, s.Asks.Count));

			for (var i = 0; i < rows; i++)
			{
				var bid = i < s.Bids.Count ? s.Bids[i] : new Level();
				var ask = i < s.Asks.Count ? s.Asks[i] : new Level();
				var row = i;
				Raise(sink => sink.UpdateBidAsk(name, row, rows, bid.Price, bid.Volume, ask.Price, ask.Volume));
			}
		}

		private void SendPortfolio()
		{
			var profit = _symbols.Values.Sum(s => (s.Ticks[s.Ticks.Count - 1].Price - s.AveragePrice) * s.Position);
			Raise(sink => sink.SetPortfolio(_account[3], _cash, 1, 0, profit));

			foreach (var pair in _symbols.Where(p => p.Value.Position != 0))
				Raise(sink => sink.UpdatePosition(_account[3], pair.Key, pair.Value.AveragePrice, pair.Value.Position, 0));
		}

		private void SendOrder(ServerOrder order, StOrder_State state)
		{
			Raise(s => s.UpdateOrder(order.Portfolio, order.Symbol, state, order.Action, order.Type, order.Validity, order.Price, order.Amount, order.Stop, order.Filled, DateTime.Now, order.Id, order.No.ToString(CultureInfo.InvariantCulture), 0, order.Cookie));
		}

		public void PlaceOrder(string portfolio, string symbol, StOrder_Action action, StOrder_Type type, StOrder_Validity validity, double price, double amount, double stop, int cookie)
		{
			lock (_sync)
			{
				var s = GetSymbol(symbol);
				var order = new ServerOrder { Portfolio = portfolio, Symbol = symbol, Id = (++_lastOrderNo).ToString(CultureInfo.InvariantCulture), Action = action, Type = type, Validity = validity, Price = price, Amount = amount, Stop = stop, Cookie = cookie };

				string error = null;

				if (portfolio != _account[3])
					error = "Unknown portfolio " + portfolio + ".";
				else if (s == null)
					error = "Unknown symbol " + symbol + ".";
				else if (amount <= 0)
					error = "The volume must be positive.";
				else if (action == StOrder_Action.StOrder_Action_Unknown)
					error = "Unknown order action.";
				else if ((price != 0 && (price < s.LowLimit || price > s.HighLimit)) || (stop != 0 && (stop < s.LowLimit || stop > s.HighLimit)))
					error = "The price is outside the limits " + s.LowLimit.ToString(CultureInfo.InvariantCulture) + " - " + s.HighLimit.ToString(CultureInfo.InvariantCulture) + ".";

				if (error != null)
				{
					Raise(sink => sink.OrderFailed(cookie, order.Id, error));
					return;
				}

				Raise(sink => sink.OrderSucceeded(cookie, order.Id));
				_activeOrders.Add(order);

				// A stop order waits with no exchange number until the last price reaches its stop price.
				if (order.IsStop)
				{
					SendOrder(order, StOrder_State.StOrder_State_Pending);
					return;
				}

				order.No = ++_lastOrderNo;
				SendOrder(order, StOrder_State.StOrder_State_Open);
				Match(order, s);
			}
		}

		/// <summary>
		/// Fills the order against the opposite side of its book as far as its price allows (IOC and stop-market orders at any price), then reports the trades, the book, the position and the stops that the new last price triggers. IOC leftovers are cancelled; the rest waits.
		/// </summary>
		private void Match(ServerOrder order, Symbol s)
		{
			var levels = order.IsBuy ? s.Asks : s.Bids;
			var anyPrice = order.Type == StOrder_Type.StOrder_Type_IOC || order.Type == StOrder_Type.StOrder_Type_StopMarket;
			var traded = false;

			// Orders fill only against the server's own five-level books, which are never
			// refilled, so taken volume stays gone until restart; SmartCOM sends orders to the
			// exchange instead.
			while (order.Filled < order.Amount && levels.Count > 0 && (anyPrice || (order.IsBuy ? levels[0].Price <= order.Price : levels[0].Price >= order.Price)))
			{
				var level = levels[0];
				var volume = Math.Min(order.Amount - order.Filled, level.Volume);

				if ((level.Volume -= volume) == 0)
					levels.RemoveAt(0);

				order.Filled += volume;
				traded = true;

				var sign = order.IsBuy ? 1 : -1;
				var position = s.Position + sign * volume;
				s.AveragePrice = position == 0 ? 0 : Math.Sign(position) != Math.Sign(s.Position) ? level.Price : (s.AveragePrice * s.Position + level.Price * sign * volume) / position;
				s.Position = position;
				_cash -= sign * volume * level.Price;

				var tick = new Tick { Time = DateTime.Now, Price = level.Price, Volume = volume, No = ++_lastTradeNo, Action = order.IsBuy ? StOrder_Action.StOrder_Action_NewBuy : StOrder_Action.StOrder_Action_NewSell };
				s.Ticks.Add(tick);

				SendOrder(order, order.Filled < order.Amount ? StOrder_State.StOrder_State_Partial : StOrder_State.StOrder_State_Filled);
				Raise(sink => sink.AddTrade(order.Portfolio, order.Symbol, order.No.ToString(CultureInfo.InvariantCulture), tick.Price, tick.Volume, tick.Time, tick.No.ToString(CultureInfo.InvariantCulture)));

				if (_ticks.Contains(order.Symbol))
					Raise(sink => sink.AddTick(order.Symbol, tick.Time, tick.Price, tick.Volume, tick.No.ToString(CultureInfo.InvariantCulture), tick.Action));
			}

			if (order.Filled >= order.Amount)
				_activeOrders.Remove(order);
			else if (order.Type == StOrder_Type.StOrder_Type_IOC || order.Type == StOrder_Type.StOrder_Type_StopMarket)
			{
				_activeOrders.Remove(order);
				SendOrder(order, StOrder_State.StOrder_State_Cancel);
			}

			if (!traded)
				return;

			if (_bidAsks.Contains(order.Symbol))
				SendBook(order.Symbol, s);

			if (_quotes.Contains(order.Symbol))
				SendQuote(order.Symbol, s);

			if (_portfolios.Contains(order.Portfolio))
				SendPortfolio();

			var last = s.Ticks[s.Ticks.Count - 1].Price;

			foreach (var stop in _activeOrders.Where(o => o.IsStop && o.No == 0 && o.Symbol == order.Symbol && (o.IsBuy ? last >= o.Stop : last <= o.Stop)).ToArray())
			{
				stop.No = ++_lastOrderNo;
				SendOrder(stop, StOrder_State.StOrder_State_Open);
				Match(stop, s);
			}
		}

		public void CancelOrder(string portfolio, string symbol, string orderid)
		{
			lock (_sync)
			{
				GetSymbol(symbol);
				var order = _activeOrders.FirstOrDefault(o => o.Id == orderid && o.Portfolio == portfolio);

				if (order == null)
				{
					Raise(s => s.OrderCancelFailed(orderid));
					return;
				}

				_activeOrders.Remove(order);
				SendOrder(order, StOrder_State.StOrder_State_Cancel);
				Raise(s => s.OrderCancelSucceeded(orderid));
			}
		}

		public void CancelAllOrders()
		{
			lock (_sync)
			{
				foreach (var order in _activeOrders.ToArray())
					CancelOrder(order.Portfolio, order.Symbol, order.Id);
			}
		}

		/// <summary>
		/// Moves a waiting limit order to a new price: it keeps its id and gets a new exchange number, then is matched again.
		/// </summary>
		public void MoveOrder(string portfolio, string orderid, double targetPrice)
		{
			lock (_sync)
			{
				GetSymbol(string.Empty);
				var order = _activeOrders.FirstOrDefault(o => o.Id == orderid && o.Portfolio == portfolio && !o.IsStop);

				if (order == null)
				{
					Raise(s => s.OrderMoveFailed(orderid));
					return;
				}

				order.Price = targetPrice;
				order.No = ++_lastOrderNo;
				SendOrder(order, StOrder_State.StOrder_State_Open);
				Raise(s => s.OrderMoveSucceeded(orderid));
				Match(order, _symbols[order.Symbol]);
			}
		}

		/// <summary>
		/// Sends the last count ticks at or before the given time, oldest first.
		/// </summary>
		public void GetTrades(string symbol, DateTime from, int count)
		{
			lock (_sync)
			{
				var ticks = GetSymbol(symbol)?.Ticks.Where(t => t.Time <= from).TakeLast(count).ToArray() ?? new Tick[0];

				for (var i = 0; i < ticks.Length; i++)
				{
					var (row, t) = (i, ticks[i]);
					Raise(s => s.AddTickHistory(row, ticks.Length, symbol, t.Time, t.Price, t.Volume, t.No.ToString(CultureInfo.InvariantCulture), t.Action));
				}
			}
		}

		/// <summary>
		/// Builds bars of the interval from the tick history and sends, stamped with their end, the count bars that end at or before since, or with a negative count the bars that start at or after it, oldest first.
		/// </summary>
		public void GetBars(string symbol, StBarInterval interval, DateTime since, int count)
		{
			lock (_sync)
			{
				// A month bar here is a fixed 30-day block counted from DateTime.MinValue, not a
				// calendar month as SmartCOM gives.
				var frame = interval switch
				{
					StBarInterval.StBarInterval_1Min => TimeSpan.FromMinutes(1),
					StBarInterval.StBarInterval_5Min => TimeSpan.FromMinutes(5),
					StBarInterval.StBarInterval_10Min => TimeSpan.FromMinutes(10),
					StBarInterval.StBarInterval_15Min => TimeSpan.FromMinutes(15),
					StBarInterval.StBarInterval_30Min => TimeSpan.FromMinutes(30),
					StBarInterval.StBarInterval_60Min => TimeSpan.FromHours(1),
					StBarInterval.StBarInterval_2Hour => TimeSpan.FromHours(2),
					StBarInterval.StBarInterval_4Hour => TimeSpan.FromHours(4),
					StBarInterval.StBarInterval_Day => TimeSpan.FromDays(1),
					StBarInterval.StBarInterval_Week => TimeSpan.FromDays(7),
					StBarInterval.StBarInterval_Month => TimeSpan.FromDays(30),
					_ => throw new ArgumentOutOfRangeException(nameof(interval)),
				};

				var bars = (GetSymbol(symbol)?.Ticks ?? new List<Tick>())
					.GroupBy(t => new DateTime(t.Time.Ticks - t.Time.Ticks % frame.Ticks))
					.Select(g => new { End = g.Key + frame, Open = g.First().Price, High = g.Max(t => t.Price), Low = g.Min(t => t.Price), Close = g.Last().Price, Volume = g.Sum(t => t.Volume) });

				var selected = (count >= 0 ? bars.Where(b => b.End <= since).TakeLast(count) : bars.Where(b => b.End - frame >= since).Take(-count)).ToArray();

				for (var i = 0; i < selected.Length; i++)
				{
					var (row, b) = (i, selected[i]);
					Raise(s => s.AddBar(row, selected.Length, symbol, interval, b.End, b.Open, b.High, b.Low, b.Close, b.Volume, 0));
				}
			}
		}

		public event _IStClient_ConnectedEventHandler Connected { add => Events.Connected += value; remove => Events.Connected -= value; }
		public event _IStClient_DisconnectedEventHandler Disconnected { add => Events.Disconnected += value; remove => Events.Disconnected -= value; }
		public event _IStClient_UpdateQuoteEventHandler UpdateQuote { add => Events.UpdateQuote += value; remove => Events.UpdateQuote -= value; }
		public event _IStClient_UpdateBidAskEventHandler UpdateBidAsk { add => Events.UpdateBidAsk += value; remove => Events.UpdateBidAsk -= value; }
		public event _IStClient_AddTickEventHandler AddTick { add => Events.AddTick += value; remove => Events.AddTick -= value; }
		public event _IStClient_AddTickHistoryEventHandler AddTickHistory { add => Events.AddTickHistory += value; remove => Events.AddTickHistory -= value; }
		public event _IStClient_AddBarEventHandler AddBar { add => Events.AddBar += value; remove => Events.AddBar -= value; }
		public event _IStClient_SetPortfolioEventHandler SetPortfolio { add => Events.SetPortfolio += value; remove => Events.SetPortfolio -= value; }
		public event _IStClient_AddTradeEventHandler AddTrade { add => Events.AddTrade += value; remove => Events.AddTrade -= value; }
		public event _IStClient_UpdateOrderEventHandler UpdateOrder { add => Events.UpdateOrder += value; remove => Events.UpdateOrder -= value; }
		public event _IStClient_UpdatePositionEventHandler UpdatePosition { add => Events.UpdatePosition += value; remove => Events.UpdatePosition -= value; }
		public event _IStClient_AddSymbolEventHandler AddSymbol { add => Events.AddSymbol += value; remove => Events.AddSymbol -= value; }
		public event _IStClient_OrderSucceededEventHandler OrderSucceeded { add => Events.OrderSucceeded += value; remove => Events.OrderSucceeded -= value; }
		public event _IStClient_OrderFailedEventHandler OrderFailed { add => Events.OrderFailed += value; remove => Events.OrderFailed -= value; }
		public event _IStClient_AddPortfolioEventHandler AddPortfolio { add => Events.AddPortfolio += value; remove => Events.AddPortfolio -= value; }
		public event _IStClient_SetSubscribtionCheckReultEventHandler SetSubscribtionCheckReult { add => Events.SetSubscribtionCheckReult += value; remove => Events.SetSubscribtionCheckReult -= value; }
		/// <summary>
		/// No code here raises SetSubscribtionCheckReult, SetMyTrade, SetMyOrder, SetMyOpenPos or
		/// SetMyClosePos, so handlers on them never run, while SmartCOM raises the SetMy events in
		/// answer to its GetMy requests.
		/// </summary>
		public event _IStClient_SetMyTradeEventHandler SetMyTrade { add => Events.SetMyTrade += value; remove => Events.SetMyTrade -= value; }
		public event _IStClient_SetMyOrderEventHandler SetMyOrder { add => Events.SetMyOrder += value; remove => Events.SetMyOrder -= value; }
		public event _IStClient_SetMyOpenPosEventHandler SetMyOpenPos { add => Events.SetMyOpenPos += value; remove => Events.SetMyOpenPos -= value; }
		public event _IStClient_SetMyClosePosEventHandler SetMyClosePos { add => Events.SetMyClosePos += value; remove => Events.SetMyClosePos -= value; }
		public event _IStClient_OrderCancelSucceededEventHandler OrderCancelSucceeded { add => Events.OrderCancelSucceeded += value; remove => Events.OrderCancelSucceeded -= value; }
		public event _IStClient_OrderCancelFailedEventHandler OrderCancelFailed { add => Events.OrderCancelFailed += value; remove => Events.OrderCancelFailed -= value; }
		public event _IStClient_OrderMoveSucceededEventHandler OrderMoveSucceeded { add => Events.OrderMoveSucceeded += value; remove => Events.OrderMoveSucceeded -= value; }
		public event _IStClient_OrderMoveFailedEventHandler OrderMoveFailed { add => Events.OrderMoveFailed += value; remove => Events.OrderMoveFailed -= value; }
	}
}
