/*
 * Back-tests quoting strategies through the emulation and history test traders, and checks fills,
 * positions and what the storage classes keep. Each test builds a security and a portfolio with
 * the Market helper, passes a trader and strategy tuples to Market.Run for a number of steps, and
 * then reads the strategy's position, trades and process state. The history tests read from
 * MemoryTradingStorage or TradingStorage. One test runs the same trader twice to show that a
 * replay repeats its fills and leaves the stored books unchanged.
 */
namespace Tests.EraA
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Ecng.Serialization;
	using Ecng.Trading.Algo.Storages;
	using Ecng.Trading.Algo.Strategies;
	using Ecng.Trading.Algo.Testing;
	using Ecng.Trading.BusinessEntities;

	using Xunit;

	public class BackTestTests
	{
		// A strategy back-tested on generated ticks and books.
		[Fact]
		public void QuotingBuysOnGeneratedData()
		{
			var security = Market.NewSecurity();
			var portfolio = new Portfolio { Name = "test" };
			var trader = new EmulationTestTrader(Market.Settings(security), new[] { portfolio });
			// PriceType Opposite prices the buy against the other side of the book, so all 5 lots
			// are expected to be bought within the 60 steps.
			var strategy = new MarketQuotingStrategy(Market.NewOrder(security, portfolio, OrderDirections.Buy, 5), new Unit(), new Unit()) { PriceType = MarketPriceTypes.Opposite };

			var manager = Market.Run(trader, 60, (strategy, portfolio, security));

			// Equal counts show that the manager ran through all of its iterations and did not
			// stop early.
			Assert.Equal(manager.TotalIterationCount, manager.PassedIterationCount);
			Assert.Equal(StrategyProcessStates.Stopped, strategy.ProcessState);
			Assert.Equal(5, strategy.PositionManager.Position);
			// A nonzero last trade price shows that ticks were generated for the security during
			// the run.
			Assert.NotEqual(0, security.LastTrade.Price);
		}

		// A strategy back-tested on stored ticks and books; a second run over the same storage gives the same fills and the storage stays as it was.
		[Fact]
		public void QuotingSellsOnStoredHistory()
		{
			var security = Market.NewSecurity();
			var portfolio = new Portfolio { Name = "test" };
			// Integer division makes the price rise by 1 every 20 steps over the 120 stored steps:
			// i = 19 gives 100 and i = 25 gives 101.
			var storage = new MemoryTradingStorage(security, Market.Start, 120, i => 100 + i / 20);
			var trader = new HistoryTestTrader(Market.Settings(security), new[] { portfolio }, storage);
			var ticks = new List<Trade>();
			trader.NewTrades += ticks.AddRange;
			var fills = new List<(double, int)[]>();

			// The trader is reused across both runs, and each run gets a fresh strategy for an
			// equal order, so the fills of the two runs can be compared.
			for (var run = 0; run < 2; run++)
			{
				var strategy = new MarketQuotingStrategy(Market.NewOrder(security, portfolio, OrderDirections.Sell, 150), new Unit(), new Unit()) { PriceType = MarketPriceTypes.Opposite };

				Market.Run(trader, 30, (strategy, portfolio, security));

				Assert.Equal(-150, strategy.PositionManager.Position);
				// Every fill is priced 100, even though the ticks of the same run reach 101.
				Assert.All(strategy.MyTrades, t => Assert.Equal(100, t.Trade.Price));
				// A 30-step run yields ticks for i = 1 to 29, priced 100 up to i = 19 and 101 from
				// i = 20. The ticks list is shared across runs, so skipping 29 times the run index
				// selects this run's ticks.
				Assert.Equal(Enumerable.Range(1, 29).Select(i => 100.0 + i / 20), ticks.Skip(29 * run).Select(t => t.Price));
				fills.Add(strategy.MyTrades.Select(t => (t.Trade.Price, t.Trade.Volume)).ToArray());
			}

			Assert.Equal(fills[0], fills[1]);
			// Every stored quote still has volume 100 after two sells of 150 lots, so the runs did
			// not change the storage's books.
			Assert.All(storage.LoadMarketDepths(security, Market.Start, Market.Start.AddSeconds(120)).SelectMany(d => d), q => Assert.Equal(100, q.Volume));
		}

		// The storage monitors keep each new order and own trade, the trader's and its strategy's, in the storage.
		[Fact]
		public void MonitorsStoreNewOrdersAndTrades()
		{
			var trader = Market.History(out var security, out var portfolio, i => 100);
			var storage = new TradingStorage(new MemoryStorage());
			// The trader monitor records order registrations, order changes and own trades. The
			// strategy monitor keeps a record for each strategy.
			using var traderMonitor = new TraderStorageMonitor(storage) { Filter = TraderStorageFilters.NewOrder | TraderStorageFilters.OrderChanged | TraderStorageFilters.NewMyTrade };
			traderMonitor.Traders.Add(trader);
			var strategy = new MarketQuotingStrategy(Market.NewOrder(security, portfolio, OrderDirections.Buy, 5), new Unit(), new Unit()) { PriceType = MarketPriceTypes.Opposite };
			using var strategyMonitor = new StrategyStorageMonitor(storage);
			strategyMonitor.Strategies.Add(strategy);

			Market.Run(trader, 10, (strategy, portfolio, security));

			var info = storage.Strategies.LoadByStrategyId(strategy.Id);
			// Distinct is applied before the comparison, so the order store may hold the same
			// order more than once.
			Assert.Equal(strategy.Orders, storage.Orders.Distinct());
			Assert.Equal(strategy.Orders, info.Orders);
			Assert.Equal(strategy.MyTrades, info.MyTrades);
			Assert.NotEmpty(storage.MyTrades);
		}

		// Ticks and books in the file storage, and a back-test over it, stop at the hidden file names; a back-test step reports it.
		[Fact]
		public void FileStorageStopsAtHiddenStrings()
		{
			var security = Market.NewSecurity();
			var portfolio = new Portfolio { Name = "test" };
			// BasePath is set to the temp folder. The save and the load below are each expected to
			// throw, which Market.IsHiddenStringStop checks.
			var storage = new TradingStorage(new MemoryStorage()) { BasePath = System.IO.Path.GetTempPath() };
			Market.IsHiddenStringStop(Record.Exception(() => storage.SaveTrades(security, new[] { new Trade { Id = 1, Security = security, Time = Market.Start, Price = 100, Volume = 1 } })));
			// ToArray forces the load to run, so an exception from deferred enumeration is raised
			// inside Record.Exception.
			Market.IsHiddenStringStop(Record.Exception(() => storage.LoadMarketDepths(security, Market.Start, Market.Start.AddDays(1)).ToArray()));

			var trader = new HistoryTestTrader(Market.Settings(security), new[] { portfolio }, storage);
			var errors = new List<Exception>();
			// A failing step reports through ProcessDataError instead of throwing out of Goto, so
			// the errors are collected from the event.
			trader.ProcessDataError += errors.Add;

			trader.Reset(Market.Start);
			trader.Goto(Market.Start.AddSeconds(1));

			// Assert.Single shows that the one-second step produced exactly one error.
			Market.IsHiddenStringStop(Assert.Single(errors));
		}
	}
}
