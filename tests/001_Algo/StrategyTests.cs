namespace Tests.EraA
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;

	using Ecng.Common;
	using Ecng.Serialization;
	using Ecng.Trading.Algo;
	using Ecng.Trading.Algo.Candles;
	using Ecng.Trading.Algo.Strategies;
	using Ecng.Trading.Algo.Testing;
	using Ecng.Trading.BusinessEntities;

	using Xunit;

	public class StrategyTests
	{
		private sealed class MinuteStrategy : TimeFrameStrategy
		{
			protected override StrategyProcessResults OnProcess() => StrategyProcessResults.Continue;
		}

		// A buy quoted at the best bid follows a rising bid and is cancelled at the end.
		[Fact]
		public void QuotingFollowsBestBid()
		{
			var trader = Market.History(out var security, out var portfolio);
			var strategy = new BestByPriceQuotingStrategy(Market.NewOrder(security, portfolio, OrderDirections.Buy, 5), new Unit());

			Market.Run(trader, 10, (strategy, portfolio, security));

			var orders = strategy.Orders.OrderBy(o => o.Price).ToArray();
			Assert.Equal(Enumerable.Range(101, orders.Length).Select(p => (double)p), orders.Select(o => o.Price));
			Assert.True(orders.Length > 3);
			Assert.All(orders, o => Assert.True(o.IsCanceled()));
			Assert.Equal(0, strategy.PositionManager.Position);
		}

		// Past the re-registration limit the strategy stops.
		[Fact]
		public void QuotingStopsAtReRegisterLimit()
		{
			var trader = Market.History(out var security, out var portfolio);
			var strategy = new BestByPriceQuotingStrategy(Market.NewOrder(security, portfolio, OrderDirections.Buy, 5), new Unit()) { MaxReRegisterCount = 2 };

			Market.Run(trader, 30, (strategy, portfolio, security));

			Assert.Equal(3, strategy.Orders.Count());
		}

		// A rule buys when the price passes 101; the fill is protected and the take-profit sells it back, ending its stop-loss before the price falls to it.
		[Fact]
		public void RuleBuysAndTakeProfitSells()
		{
			var trader = Market.History(out var security, out var portfolio, i => i < 70 ? 100 + i / 10 : 99 + i % 2);
			var strategy = new ActionStrategy();
			var order = Market.NewOrder(security, portfolio, OrderDirections.Buy, 2);
			order.Type = OrderTypes.Market;
			strategy.When(security.LastTradePriceMore((Unit)101.0)).Do(strategy.Register(order));
			strategy.When(order.NewTrades()).Do(strategy.Protect(order, (Unit)3.0, (Unit)3.0));

			Market.Run(trader, 100, (strategy, portfolio, security));

			var sells = strategy.MyTrades.Where(t => t.Order.Direction == OrderDirections.Sell).ToArray();
			Assert.Equal(2, sells.Sum(t => t.Trade.Volume));
			Assert.True(sells.Min(t => t.Trade.Price) >= strategy.MyTrades.First().Trade.Price + 3);
			Assert.Equal(0, strategy.PositionManager.Position);
		}

		// A "less" price condition sits below the price; two orders filled in one paper pass both report new trades.
		[Fact]
		public void ConditionsFollowLessPriceAndEveryFilledOrder()
		{
			var inner = Market.History(out var security, out var portfolio, i => 100);
			var paper = new RealTimeTestTrader<HistoryTestTrader>(inner);
			inner.Reset(Market.Start);
			inner.Goto(Market.Start.AddSeconds(1));
			Assert.False(security.LastTradePriceLess((Unit)5.0)());

			var orders = new[] { 101.0, 102.0 }.Select(p => new Order { Trader = paper, Security = security, Portfolio = portfolio, Direction = OrderDirections.Buy, Type = OrderTypes.Limit, Price = p, Volume = 1 }).ToArray();
			var newTrades = orders.Select(o => o.NewTrades()).ToArray();
			Array.ForEach(orders, paper.RegisterOrder);
			inner.Goto(Market.Start.AddSeconds(2));
			inner.Goto(Market.Start.AddSeconds(3));

			Assert.All(newTrades, n => Assert.True(n()));
		}

		// The current candle's close conditions hold once its close has moved by the offset from the first close polled.
		[Fact]
		public void CurrentCandleCloseConditionsFollowTheClose()
		{
			var trader = Market.History(out var security, out _, i => i < 30 ? 100 + i / 10 : 97);
			var token = new CandleManager(trader).RegisterCandles<TimeFrameCandle, TimeSpan>(security, TimeSpan.FromSeconds(10));
			var more = token.CurrentCandleClosePriceMore((Unit)1.0);
			var less = token.CurrentCandleClosePriceLess((Unit)1.0);
			trader.Reset(Market.Start);

			var polls = new List<(bool, bool)>();

			foreach (var second in new[] { 1, 25, 35 })
			{
				trader.Goto(Market.Start.AddSeconds(second));
				polls.Add((more(), less()));
			}

			Assert.Equal(new[] { (false, false), (true, false), (false, true) }, polls);
		}

		// A quoting order bigger than the book, with Volume as large, ends at its own volume on either side.
		[Fact]
		public void QuotingEndsAtOrderVolumeOnBothSides()
		{
			var trader = Market.History(out var security, out var portfolio, i => 100);
			var sell = new MarketQuotingStrategy(Market.NewOrder(security, portfolio, OrderDirections.Sell, 150), new Unit(), new Unit()) { PriceType = MarketPriceTypes.Opposite, Volume = 150 };
			var buy = new MarketQuotingStrategy(Market.NewOrder(security, portfolio, OrderDirections.Buy, 150), new Unit(), new Unit()) { PriceType = MarketPriceTypes.Opposite, Volume = 150 };

			Market.Run(trader, 30, (sell, portfolio, security), (buy, portfolio, security));

			Assert.Equal((-150, 150), (sell.PositionManager.Position, buy.PositionManager.Position));
		}

		// An opposite quote is moved by its delta toward the other side, so a buy goes above the best ask and fills.
		[Fact]
		public void OppositeQuotingMovesByDeltaTowardTheOtherSide()
		{
			var trader = Market.History(out var security, out var portfolio, i => 100);
			var buy = new MarketQuotingStrategy(Market.NewOrder(security, portfolio, OrderDirections.Buy, 5), new Unit(), (Unit)1.0) { PriceType = MarketPriceTypes.Opposite };

			Market.Run(trader, 10, (buy, portfolio, security));

			Assert.Equal(102, buy.Orders.First().Price);
			Assert.Equal(5, buy.PositionManager.Position);
		}

		private sealed class RefusingTrader : HistoryTestTrader
		{
			private int _registrations;

			public RefusingTrader(Security security, Portfolio portfolio)
				: base(Market.Settings(security), new[] { portfolio }, new MemoryTradingStorage(security, Market.Start, 120, i => 100))
			{
			}

			protected override void OnRegisterOrder(Order order)
			{
				if (++_registrations == 2)
					throw new InvalidOperationException("refused");

				base.OnRegisterOrder(order);
			}
		}

		// After a refused replacement, the fresh order is for what is left, so the quoting order still ends at its own volume.
		[Fact]
		public void QuotingAfterRefusedReplacementEndsAtOrderVolume()
		{
			var security = Market.NewSecurity();
			var portfolio = new Portfolio { Name = "test" };
			var trader = new RefusingTrader(security, portfolio);
			var buy = new MarketQuotingStrategy(Market.NewOrder(security, portfolio, OrderDirections.Buy, 150), new Unit(), new Unit()) { PriceType = MarketPriceTypes.Opposite, Volume = 150 };

			Market.Run(trader, 30, (buy, portfolio, security));

			Assert.Equal((150, 0), (buy.PositionManager.Position, buy.LeftPosition));
		}

		// A trailing stop-loss follows the price up before it fires and exits on the way back, two below the top.
		[Fact]
		public void TrailingStopFollowsPriceBeforeItFires()
		{
			var trader = Market.History(out var security, out var portfolio, i => i < 6 ? 104 + i : Math.Max(108, 110 - (i - 6)));
			var trade = new MyTrade { Order = Market.NewOrder(security, portfolio, OrderDirections.Buy, 1), Trade = new Trade { Security = security, Price = 104, Volume = 1 } };
			var stop = new StopLossStrategy(trade, (Unit)2.0) { IsTrailing = true, IsMarket = true };

			Market.Run(trader, 20, (stop, portfolio, security));

			Assert.Equal(-1, stop.PositionManager.Position);
			Assert.Equal(108, Assert.Single(stop.MyTrades).Trade.Price);
		}

		// A batch started with no children is refused through its log and the run goes on; a child added before the batch was registered trades with the batch's trader, portfolio and security.
		[Fact]
		public void BatchRefusedWithoutChildrenAndChildInherits()
		{
			var trader = Market.History(out var security, out var portfolio, i => 100);
			var empty = new BatchStrategy(BatchFinishModes.All);
			var batch = new BatchStrategy(BatchFinishModes.All);
			var child = new MarketQuotingStrategy(Market.NewOrder(security, portfolio, OrderDirections.Buy, 5), new Unit(), new Unit()) { PriceType = MarketPriceTypes.Opposite, IsParallel = true };
			batch.ChildStrategies.Add(child);

			var manager = Market.Run(trader, 10, (empty, portfolio, security), (batch, portfolio, security));

			Assert.Equal(manager.TotalIterationCount, manager.PassedIterationCount);
			Assert.Equal(StrategyErrorStates.Error, empty.ErrorState);
			Assert.Equal(StrategyProcessStates.Stopped, empty.ProcessState);
			Assert.Equal(5, batch.PositionManager.Position);
		}

		// A rule opens a position with a market child strategy.
		[Fact]
		public void RuleOpensPosition()
		{
			var trader = Market.History(out var security, out var portfolio, i => 100 + i / 10);
			var strategy = new ActionStrategy();
			strategy.When(security.LastTradePriceMore((Unit)102.0)).Do(strategy.OpenPosition(3));

			Market.Run(trader, 60, (strategy, portfolio, security));

			Assert.Equal(3, strategy.PositionManager.Position);
		}

		// Saving a strategy set and naming a time frame stop at the hidden strings.
		[Fact]
		public void SaveAndTimeFrameStopAtHiddenStrings()
		{
			var trader = Market.History(out var security, out var portfolio);
			var manager = new Ecng.Trading.Algo.Testing.TimeShiftStrategyManager(trader, Market.Start, Market.Start.AddSeconds(1));
			manager.Register(new ActionStrategy(), portfolio, security);

			Market.IsHiddenStringStop(Record.Exception(() => manager.Save(Path.GetTempFileName())));
			var file = Path.GetTempFileName();
			new XmlSerializer<IEnumerable<RefPair<Guid, IEnumerable<RefPair<string, string>>>>>().Serialize(new[] { new RefPair<Guid, IEnumerable<RefPair<string, string>>>(Guid.NewGuid(), new[] { new RefPair<string, string>("Volume", "1") }) }, file);
			Market.IsHiddenStringStop(Record.Exception(() => manager.Load(file)));
			Market.IsHiddenStringStop(Record.Exception(() => new MinuteStrategy { TimeFrame = TimeSpan.FromMinutes(1) }));
		}
	}
}
