/*
 * Replays three finished daily candles for two securities through a history emulation connector
 * and checks that every strategy receives them in order. GetCandles is the history source for each
 * security and records each day the emulation asks it for. The Connected handler registers that
 * source, and the NewSecurity handler builds one SomeStrategy per security; it starts all of them,
 * then the connector, only when the last security has arrived. Each strategy subscribes to its own
 * daily time-frame series on start and queues what it gets. The test then checks volumes, the
 * security of each candle, the requested days and the log file.
 */
namespace Tests.TestingCandles
{
	using System;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;

	using StockSharp.Algo;
	using StockSharp.Algo.Candles;
	using StockSharp.Algo.Storages;
	using StockSharp.Algo.Strategies;
	using StockSharp.Algo.Testing;
	using StockSharp.BusinessEntities;
	using StockSharp.Logging;
	using StockSharp.Messages;

	using Xunit;

	/// <summary>
	/// 011's replay, through the library calls its window makes (its project joins with 016).
	/// </summary>
	public class TestingCandlesTests
	{
		/// <summary>
		/// Collects every candle of its own security's daily series into Candles, in arrival order;
		/// the constructor installs a CandleManager on the given connector so the cast in OnStarted
		/// holds.
		/// </summary>
		private sealed class SomeStrategy : Strategy
		{
			private readonly LogManager _logManager;
			/// <summary>
			/// Concurrent, because the test thread polls this queue while the candle rule enqueues
			/// into it.
			/// </summary>
			public readonly ConcurrentQueue<Candle> Candles = new();

			public SomeStrategy(Connector connector, LogManager logManager)
			{
				_logManager = logManager;
				this.SetCandleManager(new CandleManager(connector));
			}

			protected override void OnStarted()
			{
				// This cast only succeeds because the constructor set a CandleManager; any other
				// manager type would throw here.
				var manager = (CandleManager)this.GetCandleManager();
				manager.LogLevel = LogLevels.Debug;
				// Registering the manager as a Debug log source is what writes the "New candle"
				// lines that the test later looks for in sample.log.
				_logManager.Sources.Add(manager);
				var series = new CandleSeries(typeof(TimeFrameCandle), Security, TimeSpan.FromDays(1));
				manager.Start(series);
				// Each candle of the series is enqueued by a rule applied to this strategy, so
				// only this strategy's security feeds its queue.
				manager.WhenCandles(series).Do(Candles.Enqueue).Apply(this);
				base.OnStarted();
			}
		}

		/// <summary>
		/// Three finished daily candles on consecutive days at 10:00 UTC+3, with identical prices;
		/// TotalVolume is the day of the month (7, 8, 9), so the assertion on volumes checks both
		/// content and order.
		/// </summary>
		private static readonly Candle[] _candles = Enumerable.Range(7, 3).Select(day => (Candle)new TimeFrameCandle
		{
			OpenPrice = 2, ClosePrice = 3, HighPrice = 4, LowPrice = 1, TotalVolume = day,
			OpenTime = new DateTimeOffset(2018, 5, day, 10, 0, 0, TimeSpan.FromHours(3)),
			TimeFrame = TimeSpan.FromDays(1),
			State = CandleStates.Finished
		}).ToArray();

		[Fact]
		public void ThreeDailyCandlesReachEachStrategyInOrder()
		{
			// A fresh temporary folder, so the assertion reads only this run's log file.
			var folder = Directory.CreateTempSubdirectory().FullName;
			using var logManager = new LogManager();
			logManager.Listeners.Add(new FileLogListener("sample.log") { LogDirectory = folder });

			var provider = new InMemoryExchangeInfoProvider();
			// Id and Name are both "code@TQBR"; the board comes from the board code parsed out of
			// that name and is created in the provider if it is not already there.
			var securities = new[] { "GASP", "LKOH" }.Select(code =>
			{
				var security = new Security { Code = code };
				security.Id = security.Name = code + "@TQBR";
				security.Board = provider.GetOrCreateBoard(MessageConverterHelper.ToSecurityId(security.Name).BoardCode);
				return security;
			}).ToArray();
			var portfolio = new Portfolio { BeginValue = 1000000, Name = "TestPortfolio" };
			// Records every day the history adapter requests; it is concurrent because the test
			// reads it on another thread.
			var days = new ConcurrentQueue<DateTimeOffset>();

			// History source callback: it records the requested day and returns the candles whose
			// open date matches it, converted to messages. With two securities and three days it
			// is expected to run six times.
			IEnumerable<Message> GetCandles(DateTimeOffset d)
			{
				days.Enqueue(d);
				// Only the calendar date is compared, so the candles' 10:00 open time still
				// matches a request for that day.
				return _candles.Where(c => c.OpenTime.Date == d.Date).Select(c => c.ToMessage());
			}

			using var connector = new HistoryEmulationConnector(securities, new[] { portfolio });
			connector.EmulationAdapter.Emulator.Settings.MatchOnTouch = true;
			// Start at the first candle's open and stop at the third's, so the replay covers
			// exactly the three candle days.
			connector.HistoryMessageAdapter.StartDate = _candles[0].OpenTime;
			connector.HistoryMessageAdapter.StopDate = _candles[2].OpenTime;
			// The same 15-minute market time step is set on both the history adapter and the
			// connector.
			connector.HistoryMessageAdapter.MarketTimeChangedInterval = TimeSpan.FromMinutes(15);
			connector.MarketTimeChangedInterval = TimeSpan.FromMinutes(15);
			connector.LogLevel = LogLevels.Debug;
			logManager.Sources.Add(connector);

			var strategies = new List<SomeStrategy>();
			// The per-security daily candle source is registered only once the connector reports
			// Connected.
			connector.Connected += () =>
			{
				foreach (var security in securities)
					connector.RegisterHistorySource(security, MarketDataTypes.CandleTimeFrame, TimeSpan.FromDays(1), GetCandles);
			};
			// Each new security gets market data registration and its own strategy. The emulation
			// starts only after a strategy exists for every security, so no candle is replayed
			// before all of them have subscribed.
			connector.NewSecurity += security =>
			{
				connector.RegisterSecurity(security);
				connector.RegisterTrades(security);
				var s = new SomeStrategy(connector, logManager) { Volume = 1, Portfolio = portfolio, Security = security, Connector = connector };
				s.LogLevel = LogLevels.Debug;
				s.Name = "strategy_" + security;
				s.DisposeOnStop = true;
				logManager.Sources.Add(s);
				strategies.Add(s);

				// With two securities this is true on the second NewSecurity call, which starts
				// both strategies and then the connector.
				if (strategies.Count == securities.Length)
				{
					foreach (var strategy in strategies)
						strategy.Start();

					connector.Start();
				}
			};
			connector.Connect();

			// Waits until both strategies exist and each holds three candles.
			Waiting.Until(() => strategies.Count == 2 && strategies.All(s => s.Candles.Count == 3));
			foreach (var strategy in strategies)
			{
				Assert.Equal(new[] { 7m, 8m, 9m }, strategy.Candles.Select(c => c.TotalVolume));
				Assert.All(strategy.Candles, c => Assert.Same(strategy.Security, c.Security));
			}

			// Two securities times three days gives six requests, and every requested day must be
			// midnight at UTC+3.
			Assert.Equal(6, days.Count);
			Assert.All(days, d => Assert.Equal(new DateTimeOffset(d.Date, TimeSpan.FromHours(3)), d));
			Assert.Contains("New candle", File.ReadAllText(Path.Combine(folder, "sample.log")));
		}
	}
}
