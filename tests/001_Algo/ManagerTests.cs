/*
 * Checks the managers that measure a trader's activity (position, PnL, slippage and latency), the
 * candle manager, and the connection watcher. The measuring tests drive a HistoryTestTrader with
 * Reset and Goto and read the managers attached to it. The candle test builds two time-frame
 * series from the same ticks. FlakyTrader fails chosen connection attempts and counts every
 * attempt, so the watcher tests can count the retries made by TraderConnectionWatcher.
 */
namespace Tests.EraA
{
	using System;
	using System.Linq;
	using System.Threading;

	using Ecng.ComponentModel;
	using Ecng.Trading.Algo;
	using Ecng.Trading.Algo.Candles;
	using Ecng.Trading.Algo.Latency;
	using Ecng.Trading.Algo.PnL;
	using Ecng.Trading.Algo.Positions;
	using Ecng.Trading.Algo.Slippage;
	using Ecng.Trading.Algo.Testing;
	using Ecng.Trading.BusinessEntities;

	using Xunit;

	public class ManagerTests
	{
		/// <summary>
		/// Registers a 2-lot limit order at the given price and returns it, so slippage can be read
		/// for that order.
		/// </summary>
		private static Order Limit(HistoryTestTrader trader, Security security, Portfolio portfolio, OrderDirections direction, double price)
		{
			var order = Market.NewOrder(security, portfolio, direction, 2);
			order.Price = price;
			trader.RegisterOrder(order);
			return order;
		}

		// A round trip through the back-test trader, measured by the trader's managers.
		[Fact]
		public void ManagersMeasureRoundTrip()
		{
			var trader = Market.History(out var security, out var portfolio, i => 100);
			var position = new TraderPositionManager(trader);
			var pnl = new TraderPnLManager(trader);
			var slippage = new TraderSlippageManager(trader);
			var latency = new TraderLatencyManager(trader);
			trader.Reset(Market.Start);

			var buy = Limit(trader, security, portfolio, OrderDirections.Buy, 102);
			trader.Goto(Market.Start.AddSeconds(1));
			trader.Goto(Market.Start.AddSeconds(2));
			// The buy at 102 is filled within the two steps, which makes the position 2.
			Assert.Equal(2, position.Position);

			// Selling back at 99 for the same 2 lots closes the position.
			Limit(trader, security, portfolio, OrderDirections.Sell, 99);
			trader.Goto(Market.Start.AddSeconds(3));
			trader.Goto(Market.Start.AddSeconds(4));

			Assert.Equal(0, position.Position);
			// A PnL of -2 over 2 lots is a loss of 1 per lot between the buy fill and the sell
			// fill.
			Assert.Equal(-2, pnl.PnL);
			// The buy alone shows slippage -1, and the trader-wide total over both orders is -2.
			Assert.Equal(-1, slippage.GetSlippage(buy));
			Assert.Equal(-2, slippage.Slippage);
			Assert.Equal(TimeSpan.FromSeconds(2), latency.Latency);
		}

		// The PnL of a portfolio and of a position, initialised as any PnL manager is, follows its source.
		[Fact]
		public void PortfolioAndPositionPnLInitAndFollowTheirSource()
		{
			var security = Market.NewSecurity();
			// The position PnL of 200 below is the CurrentValue change of 2 times this price of
			// 100.
			security.LastTrade = new Trade { Security = security, Price = 100, Volume = 1 };
			var portfolio = new Portfolio { Name = "test", BeginAmount = (Currency)1000.0 };
			var position = new Position { Portfolio = portfolio, Security = security };
			using var portfolioPnL = new PortfolioPnLManager(portfolio);
			using var positionPnL = new PositionPnLManager(position);
			var changes = 0;
			portfolioPnL.PnLChanged += () => changes++;
			positionPnL.PnLChanged += () => changes++;

			// Init comes before the source changes, so PnL is measured from these starting values:
			// 1010 - 1000 gives 10.
			portfolioPnL.Init();
			positionPnL.Init();
			portfolio.CurrentAmount = (Currency)1010.0;
			position.CurrentValue = 2;

			Assert.Equal(10, portfolioPnL.PnL);
			Assert.Equal(200, positionPnL.PnL);
			// Two PnLChanged calls are expected from each manager, one for its Init and one for
			// its source change.
			Assert.Equal(4, changes);
		}

		// Time-frame candles built from the trader's ticks, for each of two series of the security.
		[Fact]
		public void CandlesFromTicks()
		{
			// The price steps up by 1 every 10 ticks: 100 for i 0 to 9, 101 for i 10 to 19, and so
			// on.
			var trader = Market.History(out var security, out _, i => 100 + i / 10);
			var candles = new CandleManager(trader);
			// Only the 10-second token is kept. The 20-second series is read later by security and
			// time frame.
			var token = candles.RegisterCandles<TimeFrameCandle, TimeSpan>(security, TimeSpan.FromSeconds(10));
			candles.RegisterCandles<TimeFrameCandle, TimeSpan>(security, TimeSpan.FromSeconds(20));
			var finished = 0;
			candles.CandlesFinished += (t, c) => finished += c.Count();
			trader.Reset(Market.Start);

			for (var i = 1; i <= 35; i++)
				trader.Goto(Market.Start.AddSeconds(i));

			var all = candles.GetCandles<TimeFrameCandle, TimeSpan>(security, TimeSpan.FromSeconds(10), 10).ToArray();
			Assert.Equal(new[] { 0, 10, 20, 30 }, all.Select(c => (int)(c.Time - Market.Start).TotalSeconds));
			// The first candle has 9 ticks because ticks start at second 1. The last has 6 because
			// the steps end at 35, covering seconds 30 to 35.
			Assert.Equal(new[] { 9, 10, 10, 6 }, all.Select(c => c.TotalVolume));
			// Each close is the price of the candle's last tick: seconds 9, 19, 29 and 35 give
			// 100, 101, 102 and 103.
			Assert.Equal(new[] { 100.0, 101, 102, 103 }, all.Select(c => c.ClosePrice));
			// Four matches three completed 10-second candles plus one completed 20-second candle,
			// counted across both series.
			Assert.Equal(4, finished);
			Assert.Same(all[3], candles.GetLastCandle(token));
			Assert.Equal(10, candles.GetTrades(all[1]).Count());
			Assert.Same(all[2], candles.GetTimeFrameCandle(security, TimeSpan.FromSeconds(10), Market.Start.AddSeconds(20)));
			// The 20-second candles hold 19 ticks (seconds 1 to 19) and 16 ticks (seconds 20 to
			// 35).
			Assert.Equal(new[] { 19, 16 }, candles.GetCandles<TimeFrameCandle, TimeSpan>(security, TimeSpan.FromSeconds(20), 10).Select(c => c.TotalVolume));

			// The candles of a period are those at the call, not those of a later enumeration.
			var period = candles.GetCandles<TimeFrameCandle, TimeSpan>(security, TimeSpan.FromSeconds(10), new Range<DateTime>(Market.Start, Market.Start.AddMinutes(1)));
			// This step adds ticks after period was taken, and period must still equal the earlier
			// four candles.
			trader.Goto(Market.Start.AddSeconds(45));
			Assert.Equal(all, period);
		}

		/// <summary>
		/// An emulation trader that raises a connection error on the attempt numbers listed in
		/// failing.
		/// </summary>
		private sealed class FlakyTrader : EmulationTestTrader
		{
			public int Attempts;
			private readonly int[] _failing;

			public FlakyTrader(Security security, params int[] failing)
				: base(Market.Settings(security), new[] { new Portfolio { Name = "test" } })
			{
				_failing = failing;
			}

			protected override void OnConnect()
			{
				// Attempts is incremented before the check, so the first attempt is number 1.
				if (_failing.Contains(++Attempts))
					RaiseConnectionError(new InvalidOperationException());
				else
					base.OnConnect();
			}
		}

		// The watcher retries a connection that failed until the trader is connected.
		[Fact]
		public void WatcherRetriesFailedConnect()
		{
			// Attempt 1 fails, and the watcher's retry, attempt 2, connects.
			var trader = new FlakyTrader(Market.NewSecurity(), 1);
			using var watcher = new TraderConnectionWatcher(trader, () => { }, e => { }, () => { });
			watcher.GetReConnectionSettings().ConnectingAttemptCount = 3;
			watcher.GetReConnectionSettings().Interval = TimeSpan.FromMilliseconds(50);

			watcher.Connect2(() => { });
			trader.Connect();

			Assert.True(SpinWait.SpinUntil(() => trader.IsConnected, TimeSpan.FromSeconds(5)));
			// The pause lets any extra attempt happen before the count is checked.
			Thread.Sleep(200);
			Assert.Equal(2, trader.Attempts);
		}

		// A later round of failed connects gets its own attempts, whatever the first round used.
		[Fact]
		public void WatcherRetriesAgainInALaterRound()
		{
			// Attempts 1, 3 and 4 fail. The expected 5 attempts are 1 and 2 in the first round and
			// 3, 4 and 5 in the second.
			var trader = new FlakyTrader(Market.NewSecurity(), 1, 3, 4);
			using var watcher = new TraderConnectionWatcher(trader, () => { }, e => { }, () => { });
			watcher.GetReConnectionSettings().ConnectingAttemptCount = 1;
			watcher.GetReConnectionSettings().Interval = TimeSpan.FromMilliseconds(50);

			watcher.Connect2(() => { });
			trader.Connect();
			Assert.True(SpinWait.SpinUntil(() => trader.IsConnected, TimeSpan.FromSeconds(5)));
			Thread.Sleep(200);
			// Disconnect ends the first round before the second Connect2 starts a new one.
			trader.Disconnect();

			watcher.Connect2(() => { });
			trader.Connect();

			Assert.True(SpinWait.SpinUntil(() => trader.IsConnected, TimeSpan.FromSeconds(5)));
			Assert.Equal(5, trader.Attempts);
		}

		// A disconnect while a connect is watched leaves the trader unconnected, so a later error brings no reconnect.
		[Fact]
		public void WatcherDoesNotReconnectAfterDisconnectDuringConnect()
		{
			var trader = new FlakyTrader(Market.NewSecurity(), 1);
			using var watcher = new TraderConnectionWatcher(trader, () => { }, e => { }, () => { });
			watcher.GetReConnectionSettings().ReConnectingAttemptCount = 3;
			watcher.GetReConnectionSettings().Interval = TimeSpan.FromMilliseconds(50);

			watcher.Connect2(() => { });
			// Disconnect comes right after Connect2, before the first attempt, which is set to
			// fail.
			watcher.Disconnect(() => { });
			trader.Connect();

			Thread.Sleep(300);
			// Only the failing first attempt is made: ReConnectingAttemptCount of 3 brings no
			// retry here.
			Assert.Equal(1, trader.Attempts);
		}
	}
}
