/*
 * Runs SmartTrader against a server on loopback port 8090 and checks each job end to end. These
 * are connecting and exporting securities, the portfolio and books; limit orders that fill, rest
 * and are cancelled, or are refused; a stop order that fires; history and live candle requests;
 * and a failed login and a disconnect. The constructor sends the error, fail, own-trade and
 * stop-order events into concurrent queues before anything connects. Each test starts with
 * ConnectAndExport, which sets _rts and _portfolio for Register. Waiting.Until then polls queues
 * and trader state until the server's replies have arrived.
 */
namespace Tests.EcngTradingSmart
{
	using System;
	using System.Collections.Concurrent;
	using System.Linq;
	using System.Net;

	using Ecng.Trading.Algo.Candles;
	using Ecng.Trading.BusinessEntities;
	using Ecng.Trading.Smart;

	using Xunit;

	/// <summary>
	/// SmartTrader's jobs against the in-process SmartCOM server stand-in (stubs/SmartCom, account smart/secret).
	/// </summary>
	public sealed class SmartTraderTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance per test, so each test gets a fresh trader, disposed in
		/// Dispose, and empty queues.
		/// </summary>
		private readonly SmartTrader _trader = new SmartTrader("smart", "secret", new IPEndPoint(IPAddress.Loopback, 8090));
		/// <summary>
		/// Filled by trader events and read by Waiting.Until and the assertions.
		/// </summary>
		private readonly ConcurrentQueue<Exception> _errors = new ConcurrentQueue<Exception>();
		private readonly ConcurrentQueue<OrderFail> _fails = new ConcurrentQueue<OrderFail>();
		private readonly ConcurrentQueue<MyTrade> _myTrades = new ConcurrentQueue<MyTrade>();
		private readonly ConcurrentQueue<Order> _stopOrders = new ConcurrentQueue<Order>();
		private Security _rts;
		private Portfolio _portfolio;

		public SmartTraderTests()
		{
			_trader.ProcessDataError += _errors.Enqueue;
			_trader.ConnectionError += _errors.Enqueue;
			_trader.OrdersFailed += fs => fs.ToList().ForEach(_fails.Enqueue);
			_trader.NewMyTrades += ts => ts.ToList().ForEach(_myTrades.Enqueue);
			_trader.NewStopOrders += os => os.ToList().ForEach(_stopOrders.Enqueue);
		}

		public void Dispose() => _trader.Dispose();

		/// <summary>
		/// Must run first in every test: Register and the assertions read the _rts and _portfolio
		/// set here.
		/// </summary>
		private void ConnectAndExport()
		{
			var connected = false;
			_trader.Connected += () => connected = true;
			_trader.Connect();
			Waiting.Until(() => connected);
			_trader.StartExport();

			// Waits for all three securities and for the portfolio's CurrentAmount, so the Single
			// calls below see complete data.
			Waiting.Until(() => _trader.Securities.Count() == 3 && _trader.Portfolios.Any(p => p.CurrentAmount != null));
			_rts = _trader.Securities.Single(s => s.Code == "RIM2");
			_portfolio = _trader.Portfolios.Single();
		}

		private Order Register(OrderDirections direction, double price, int volume, StopCondition stop = null)
		{
			// A given StopCondition makes the order Conditional; without one it is a plain limit
			// order.
			var order = new Order { Security = _rts, Portfolio = _portfolio, Direction = direction, Price = price, Volume = volume, Type = stop == null ? OrderTypes.Limit : OrderTypes.Conditional, StopCondition = stop };
			_trader.RegisterOrder(order);
			return order;
		}

		[Fact]
		public void ConnectExportsSecuritiesPortfolioAndQuotes()
		{
			ConnectAndExport();

			Assert.Equal(1000000, _portfolio.CurrentAmount.Value);
			Assert.Equal(Exchange.Rts, _portfolio.Exchange);
			Assert.Equal(SecurityTypes.Stock, _trader.Securities.Single(s => s.Code == "GAZP").Type);
			Assert.Equal(10, _rts.MinStepSize);
			// Login can't be changed while the trader is connected.
			Assert.Throws<InvalidOperationException>(() => _trader.Login = "other");

			var books = new ConcurrentQueue<MarketDepth>();
			_trader.QuotesChanged += ds => ds.ToList().ForEach(books.Enqueue);
			_trader.RegisterSecurity(_rts);
			_trader.RegisterQuotes(_rts);

			// Books arrive after RegisterQuotes, so the test waits for one and for the best ask to
			// reach 140010.
			Waiting.Until(() => books.Any() && _rts.BestAsk.Price == 140010);
			Assert.Equal(SecurityStates.Trading, _rts.State);
			// Five bid levels, one MinStepSize of 10 apart, starting from the best bid 139990.
			Assert.Equal(new[] { 139990.0, 139980, 139970, 139960, 139950 }, _trader.GetMarketDepth(_rts).Bids.Select(q => q.Price));
			Assert.Equal(10, _rts.BestBid.Volume);
			Assert.Empty(_errors);
		}

		[Fact]
		public void OrderIsFilledAndReportedAsOwnTrade()
		{
			ConnectAndExport();
			_trader.RegisterQuotes(_rts);

			// The book's best ask holds 10 at 140010, the next level 20 at 140020.
			var order = Register(OrderDirections.Buy, 140020, 12);

			// Buying 12 up to 140020 takes all 10 at 140010 and 2 of the 20 at 140020, giving the
			// two own trades checked below.
			Waiting.Until(() => _myTrades.Count == 2 && order.State == OrderStates.Done);
			Assert.Equal(new[] { 140010.0, 140020 }, _myTrades.Select(t => t.Trade.Price));
			Assert.Equal(new[] { 10, 2 }, _myTrades.Select(t => t.Trade.Volume));
			Assert.All(_myTrades, t => Assert.Same(order, t.Order));
			Assert.Equal(0, order.Balance);
			Assert.NotEqual(0, order.Id);

			// The position and the book update separately, so the test waits for both. 20 - 2
			// leaves 18 at the best ask 140020.
			Waiting.Until(() => _trader.GetPosition(_portfolio, _rts).CurrentValue == 12 && _trader.GetMarketDepth(_rts).BestAsk.Price == 140020);
			Assert.Equal(18, _trader.GetMarketDepth(_rts).BestAsk.Volume);
			Assert.Empty(_errors);
		}

		[Fact]
		public void RestingOrderIsCancelled()
		{
			ConnectAndExport();
			// 141000 is above the best bid, so the sell rests instead of filling.
			var order = Register(OrderDirections.Sell, 141000, 3);
			// The cancel is sent only once the order is active and has an Id.
			Waiting.Until(() => order.State == OrderStates.Active && order.Id != 0);

			_trader.CancelOrder(order);

			// The position holds the order's 15 and the fired stop's 1.
			Waiting.Until(() => order.State == OrderStates.Done && order.CancelTime != null);
			// The cancelled order keeps its whole unfilled balance of 3.
			Assert.Equal(3, order.Balance);
			Assert.Empty(_myTrades);
			Assert.Empty(_errors);
		}

		[Fact]
		public void StopOrderWaitsThenFires()
		{
			ConnectAndExport();
			var stop = Register(OrderDirections.Buy, 140100, 1, new SmartStopCondition { StopPrice = 140020 });

			// Until it fires, the stop order is listed in StopOrders and not in Orders.
			Waiting.Until(() => _stopOrders.Contains(stop) && stop.State == OrderStates.Active);
			Assert.Equal(OrderStatus.ReceiveByServer, stop.Status);
			Assert.Contains(stop, _trader.StopOrders);
			Assert.DoesNotContain(stop, _trader.Orders);

			// A fill at 140020 makes the last price reach the stop price.
			var order = Register(OrderDirections.Buy, 140020, 15);

			Waiting.Until(() => stop.State == OrderStates.Done && stop.Status == OrderStatus.Accepted && stop.Balance == 0);
			// The position holds the order's 15 and the fired stop's 1.
			Waiting.Until(() => order.State == OrderStates.Done && _trader.GetPosition(_portfolio, _rts).CurrentValue == 16);
			Assert.Equal(0, order.Balance);
			// The 15 take the 10 at 140010, then 5 of the level at 140020.
			Assert.Equal(new[] { 10, 5 }, _myTrades.Where(t => t.Order == order).Select(t => t.Trade.Volume));
		}

		[Fact]
		public void HistoryRequestGivesCandlesAndTrades()
		{
			ConnectAndExport();
			var candles = new ConcurrentQueue<TimeFrameCandle>();
			var trades = new ConcurrentQueue<Trade>();
			CandleToken candleToken = null, tradeToken = null;
			_trader.NewHistoryCandle += (t, c) => { candleToken = t; candles.Enqueue(c); };
			_trader.NewHistoryTrade += (t, tr) => { tradeToken = t; trades.Enqueue(tr); };
			// One minute before market time, so both backward requests read history that has
			// already passed.
			var from = _trader.MarketTime.AddMinutes(-1);

			var token = _trader.RegisterHistoryData(_rts, SmartTimeFrames.Minute5, from, 6, SmartHistoryDirections.Backward);
			var ticks = _trader.RegisterHistoryData(_rts, SmartTimeFrames.Tick, from, 10, SmartHistoryDirections.Backward);

			Waiting.Until(() => candles.Count == 6 && trades.Count == 10);
			Assert.Same(token, candleToken);
			Assert.Same(ticks, tradeToken);
			// Repeating a request's security, time frame, start and direction returns the token
			// already issued, even with a count of 0.
			Assert.Same(token, _trader.RegisterHistoryData(_rts, SmartTimeFrames.Minute5, from, 0, SmartHistoryDirections.Backward));

			var times = candles.Select(c => c.Time).ToArray();
			// Each candle time is paired with the one before it, so consecutive candles must be 5
			// minutes apart.
			Assert.All(times.Skip(1).Zip(times, (b, a) => b - a), d => Assert.Equal(TimeSpan.FromMinutes(5), d));
			// The latest candle must end at or before from, so every candle returned is complete.
			Assert.True(times.Last() + TimeSpan.FromMinutes(5) <= from);
			Assert.All(candles, c => Assert.True(c.LowPrice <= Math.Min(c.OpenPrice, c.ClosePrice) && c.HighPrice >= Math.Max(c.OpenPrice, c.ClosePrice) && c.Security == _rts && c.TimeFrame == TimeSpan.FromMinutes(5)));
			Assert.All(trades, t => Assert.True(t.Time <= from && t.Security == _rts && t.OrderDirection != null));

			// Ticks are read backward only, and nothing is read from the future.
			Assert.Throws<ArgumentException>(() => _trader.RegisterHistoryData(_rts, SmartTimeFrames.Tick, from, 5, SmartHistoryDirections.Forward));
			Assert.Throws<ArgumentOutOfRangeException>(() => _trader.RegisterHistoryData(_rts, SmartTimeFrames.Minute5, _trader.MarketTime.AddHours(1), 5, SmartHistoryDirections.Backward));
		}

		[Fact]
		public void LiveBarsRequestTheCandleInProgressOnceItEnds()
		{
			ConnectAndExport();
			var candles = new ConcurrentQueue<TimeFrameCandle>();
			_trader.NewHistoryCandle += (t, c) => candles.Enqueue(c);

			// Market time five seconds before the end of a minute.
			var now = DateTime.Now;
			// The offset is -(now's seconds into the minute + 5 s). At 12.3 s past the minute it
			// is -17.3 s, which puts market time 5 s before a minute ends.
			_trader.MarketTimeOffset = -TimeSpan.FromMilliseconds(now.Second * 1000 + now.Millisecond + 5000);
			var time = _trader.MarketTime;
			_trader.RegisterHistoryRealTimeData(_rts, SmartTimeFrames.Minute1);

			Waiting.Until(() => candles.Any());
			// The only candle starts at time rounded down to the minute. So the candle in progress
			// when live bars were requested arrives, and only once.
			Assert.Equal(time.AddTicks(-(time.Ticks % TimeSpan.TicksPerMinute)), Assert.Single(candles).Time);
		}

		[Fact]
		public void RefusedOrderFailsThroughTraderEvents()
		{
			ConnectAndExport();

			// The security's price limits are 130000 - 150000.
			var order = Register(OrderDirections.Buy, 160000, 1);

			// The refusal arrives through OrdersFailed, whose handler fills _fails.
			Waiting.Until(() => _fails.Any());
			Assert.Same(order, _fails.Single().Order);
			Assert.Contains("limits", _fails.Single().Error.Message);
			Assert.Equal(OrderStates.Failed, order.State);
			Assert.Contains(_fails.Single(), _trader.OrderFails);
		}

		[Fact]
		public void WrongLoginIsConnectionErrorAndDisconnectIsReported()
		{
			// A second trader on the same server with a wrong password. Its error reaches its own
			// handler, not _errors.
			using (var wrong = new SmartTrader("smart", "wrong", new IPEndPoint(IPAddress.Loopback, 8090)))
			{
				Exception error = null;
				wrong.ConnectionError += e => error = e;
				wrong.Connect();
				Waiting.Until(() => error != null);
				Assert.False(wrong.IsConnected);
			}

			ConnectAndExport();
			var disconnected = false;
			_trader.Disconnected += () => disconnected = true;
			_trader.Disconnect();
			Waiting.Until(() => disconnected);
			Assert.False(_trader.IsConnected);
			// _errors stays empty because the failed login was reported on the other trader.
			Assert.Empty(_errors);
		}
	}
}
