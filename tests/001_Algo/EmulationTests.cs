/*
 * Checks the market emulation: paper trading through RealTimeTestTrader over a HistoryTestTrader,
 * strategies stepped by a RealTimeStrategyManager, slippage, and failure paths. The paper trader
 * takes the orders, while the inner history trader supplies the books they fill against as Reset
 * and Goto advance it. A failed step is reported through ProcessDataError, while a rejected
 * registration throws from RegisterOrder.
 */
namespace Tests.EraA
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Ecng.Trading.Algo;
	using Ecng.Trading.Algo.Strategies;
	using Ecng.Trading.Algo.Testing;
	using Ecng.Trading.BusinessEntities;

	using Xunit;

	public class EmulationTests
	{
		// Paper trading fills an order against the inner trader's live book.
		[Fact]
		public void PaperTradingFillsAgainstLiveBook()
		{
			var inner = Market.History(out var security, out var portfolio, i => 100);
			var paper = new RealTimeTestTrader<HistoryTestTrader>(inner);
			var fills = new List<MyTrade>();
			paper.NewMyTrades += fills.AddRange;

			inner.Reset(Market.Start);
			// A buy limit at 102 for 150 lots, larger than the first ask level, so it must fill at
			// more than one price.
			paper.RegisterOrder(new Order { Security = security, Portfolio = portfolio, Direction = OrderDirections.Buy, Type = OrderTypes.Limit, Price = 102, Volume = 150 });

			for (var i = 1; i <= 3; i++)
				inner.Goto(Market.Start.AddSeconds(i));

			// The 150 lots fill in two parts: 100 at 101 first, then the remaining 50 at 102.
			Assert.Equal(new[] { (101.0, 100), (102.0, 50) }, fills.Select(t => (t.Trade.Price, t.Trade.Volume)));
			// The order is reported matched once all 150 lots are filled.
			Assert.True(fills[0].Order.IsMatched());
			// The order lives only in the paper trader and never reaches the inner trader's order
			// list.
			Assert.Empty(inner.Orders);
		}

		// Strategies on paper: a taking order is sent once and filled with its own volume; a resting one is cancelled when the manager stops.
		[Fact]
		public void PaperQuotingSendsOnceAndCancelsOnStop()
		{
			var inner = Market.History(out var security, out var portfolio, i => 100);
			var paper = new RealTimeTestTrader<HistoryTestTrader>(inner);
			inner.Reset(Market.Start);
			// One step before the manager starts, so the book already holds quotes.
			inner.Goto(Market.Start.AddSeconds(1));
			var taker = new MarketQuotingStrategy(Market.NewOrder(security, portfolio, OrderDirections.Buy, 5), new Unit(), new Unit()) { PriceType = MarketPriceTypes.Opposite };
			// Without PriceType Opposite, the maker's buy rests on its own side of the book, and
			// the test expects it never to fill.
			var maker = new MarketQuotingStrategy(Market.NewOrder(security, portfolio, OrderDirections.Buy, 5), new Unit(), new Unit());
			var manager = new RealTimeStrategyManager(paper, 2);
			manager.Register(taker, portfolio, security);
			manager.Register(maker, portfolio, security);
			// A 10 ms interval makes the manager step the strategies often, so the waits below end
			// quickly.
			manager.Interval = TimeSpan.FromMilliseconds(10);
			inner.Connect();

			// a step after the first finds the order already sent
			Waiting.Until(() => taker.ErrorState != StrategyErrorStates.None && maker.ErrorState != StrategyErrorStates.None);
			// These steps give the taker's sent order books to fill against before the wait for
			// its stop.
			inner.Goto(Market.Start.AddSeconds(2));
			inner.Goto(Market.Start.AddSeconds(3));
			Waiting.Until(() => taker.ProcessState == StrategyProcessStates.Stopped);
			// Stopping the manager cancels the maker's resting order, which then ends Done with no
			// trades.
			manager.Stop();

			// Both strategies end in Warning, the state set when a later step finds their order
			// already sent.
			Assert.All(new[] { taker, maker }, s => Assert.Equal(StrategyErrorStates.Warning, s.ErrorState));
			Assert.Equal(5, Assert.Single(taker.MyTrades).Trade.Volume);
			Assert.Equal(OrderStates.Done, Assert.Single(maker.Orders).State);
			Assert.Empty(maker.MyTrades);
		}

		// Slippage makes a fill worse on either side: a buy above the ask, a sell below the bid.
		[Fact]
		public void SlippageWorsensFillsOnBothSides()
		{
			var trader = Market.History(out var security, out var portfolio, i => 100);
			var fills = new List<MyTrade>();
			trader.NewMyTrades += fills.AddRange;
			trader.Reset(Market.Start);
			// One unit of slippage is set after Reset and before the orders are registered.
			trader.MarketEmulatorSettings.Slippage = (Unit)1.0;

			foreach (var (direction, price) in new[] { (OrderDirections.Buy, 101.0), (OrderDirections.Sell, 100.0) })
				trader.RegisterOrder(new Order { Security = security, Portfolio = portfolio, Direction = direction, Type = OrderTypes.Limit, Price = price, Volume = 1 });

			trader.Goto(Market.Start.AddSeconds(1));
			trader.Goto(Market.Start.AddSeconds(2));

			// Each fill may be at its limit or up to one unit worse: the buy between 101 and 102,
			// the sell between 99 and 100.
			Assert.InRange(fills.Single(t => t.Order.Direction == OrderDirections.Buy).Trade.Price, 101, 102);
			Assert.InRange(fills.Single(t => t.Order.Direction == OrderDirections.Sell).Trade.Price, 99, 100);
		}

		// A random rejection stops at the hidden message.
		[Fact]
		public void RejectionStopsAtHiddenString()
		{
			var paper = new RealTimeTestTrader<HistoryTestTrader>(Market.History(out var security, out var portfolio));
			// Failing is set to 100, and the registration below is expected to throw.
			paper.Settings.Failing = 100;

			Market.IsHiddenStringStop(Record.Exception(() => paper.RegisterOrder(new Order { Security = security, Portfolio = portfolio, Price = 100, Volume = 1 })));
		}

		// A book with one side empty stops at the hidden message, reported by the step.
		[Fact]
		public void OneSidedBookStopsAtHiddenString()
		{
			var security = Market.NewSecurity();
			var storage = new MemoryTradingStorage(security, Market.Start, 0, i => 100);
			// The saved book holds a single bid at 100 and no asks, and it is timed at one second,
			// so the step to one second reaches it.
			storage.SaveMarketDepths(security, new[] { new MarketDepth(security, new[] { new Quote { Security = security, OrderDirection = OrderDirections.Buy, Price = 100, Volume = 1 } }) { LastChangeTime = Market.Start.AddSeconds(1) } });
			var trader = new HistoryTestTrader(Market.Settings(security), new[] { new Portfolio { Name = "test" } }, storage);
			var errors = new List<Exception>();
			trader.ProcessDataError += errors.Add;

			trader.Reset(Market.Start);
			trader.Goto(Market.Start.AddSeconds(1));

			// Goto does not throw; the single error arrives through ProcessDataError.
			Market.IsHiddenStringStop(Assert.Single(errors));
		}
	}
}
