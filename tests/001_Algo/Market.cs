/*
 * Builds the fixtures the back-test tests share: a fresh security and portfolio, the per-security
 * setting map, orders, and a HistoryTestTrader over MemoryTradingStorage. MemoryTradingStorage
 * generates one trade and one three-level book per second when constructed and answers loads by
 * security and inclusive time range. Loads never change it, so several runs over one instance see
 * the same history. Run registers strategies with a TimeShiftStrategyManager, starts it and blocks
 * until its state reaches Stopped.
 */
namespace Tests.EraA
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;

	using Ecng.Trading.Algo.Storages;
	using Ecng.Trading.Algo.Strategies;
	using Ecng.Trading.Algo.Testing;
	using Ecng.Trading.BusinessEntities;

	using Xunit;

	/// <summary>
	/// A stored history kept in memory: one trade and one book a second, at the price a function gives.
	/// </summary>
	sealed class MemoryTradingStorage : ITradingStorage
	{
		private readonly List<Trade> _trades = new();
		private readonly List<MarketDepth> _depths = new();

		public MemoryTradingStorage(Security security, DateTime from, int seconds, Func<int, double> price)
		{
			for (var i = 0; i < seconds; i++)
			{
				var time = from.AddSeconds(i);
				var p = price(i);
				// Ids start at 1 (i + 1), and every trade has volume 1.
				_trades.Add(new Trade { Id = i + 1, Security = security, Time = time, Price = p, Volume = 1 });

				// Three bids at p, p - 1 and p - 2 and three asks at p + 1 to p + 3, each of
				// volume 100. For p = 100 that gives bids 100, 99, 98 and asks 101, 102, 103.
				var quotes = Enumerable.Range(0, 3).SelectMany(l => new[]
				{
					new Quote { Security = security, OrderDirection = OrderDirections.Buy, Price = p - l, Volume = 100 },
					new Quote { Security = security, OrderDirection = OrderDirections.Sell, Price = p + 1 + l, Volume = 100 },
				});

				// LastChangeTime is the time LoadMarketDepths filters on.
				_depths.Add(new MarketDepth(security, quotes) { LastChangeTime = time });
			}
		}

		public IStorageEntityList<Security> Securities => null;
		public IStorageEntityList<Portfolio> Portfolios => null;
		public IStorageEntityList<Position> Positions => null;
		public IStorageEntityList<MyTrade> MyTrades => null;
		public IStorageEntityList<Order> Orders => null;
		public IStorageEntityList<OrderFail> OrderFails => null;
		public IStrategyInfoList Strategies => null;

		/// <summary>
		/// Appends without any check for duplicates or order.
		/// </summary>
		public void SaveTrades(Security security, IEnumerable<Trade> trades) => _trades.AddRange(trades);

		public void SaveMarketDepths(Security security, IEnumerable<MarketDepth> depths) => _depths.AddRange(depths);

		/// <summary>
		/// Both ends of the range are inclusive, and the security is matched with ==. ToArray
		/// returns a snapshot that later saves leave unchanged.
		/// </summary>
		public IEnumerable<Trade> LoadTrades(Security security, DateTime from, DateTime to)
			=> _trades.Where(t => t.Security == security && t.Time >= from && t.Time <= to).ToArray();

		public IEnumerable<MarketDepth> LoadMarketDepths(Security security, DateTime from, DateTime to)
			=> _depths.Where(d => d.Security == security && d.LastChangeTime >= from && d.LastChangeTime <= to).ToArray();
	}

	/// <summary>
	/// The security, portfolio and back-test runs the tests share.
	/// </summary>
	static class Market
	{
		public static readonly DateTime Start = new DateTime(2010, 3, 1, 10, 0, 0);

		/// <summary>
		/// Each call builds a new Security, so tests never share one instance.
		/// </summary>
		public static Security NewSecurity() => new Security { Id = "LKOH@EQBR", Code = "LKOH", Class = "EQBR", MinStepSize = 1, MinLotSize = 1, ClosePrice = 100 };

		/// <summary>
		/// Maps the security to a one-second TimeSpan. The traders take this map as their first
		/// argument.
		/// </summary>
		public static Dictionary<Security, TimeSpan> Settings(Security security) => new() { { security, TimeSpan.FromSeconds(1) } };

		/// <summary>A history trader over a rising market: 100 + i at second i.</summary>
		public static HistoryTestTrader History(out Security security, out Portfolio portfolio, Func<int, double> price = null)
		{
			security = NewSecurity();
			portfolio = new Portfolio { Name = "test" };
			// Holds 120 seconds of history, priced 100 + i when no price function is given.
			return new HistoryTestTrader(Settings(security), new[] { portfolio }, new MemoryTradingStorage(security, Start, 120, price ?? (i => 100 + i)));
		}

		/// <summary>Runs the manager over the period and waits for it to stop.</summary>
		public static TimeShiftStrategyManager Run(ITimeShiftTrader trader, int seconds, params (Strategy Strategy, Portfolio Portfolio, Security Security)[] strategies)
		{
			// The run covers Start to Start plus the given number of seconds.
			var manager = new TimeShiftStrategyManager(trader, Start, Start.AddSeconds(seconds)) { Name = "test" };

			foreach (var s in strategies)
				manager.Register(s.Strategy, s.Portfolio, s.Security);

			using var stopped = new ManualResetEventSlim();
			// Subscribed before Start, so a stop reached straight away is still seen.
			manager.StateChanged += () =>
			{
				if (manager.State == StrategyManagerStates.Stopped)
					stopped.Set();
			};

			manager.Start();
			// Fails the test if the manager has not stopped within 60 seconds.
			Assert.True(stopped.Wait(TimeSpan.FromSeconds(60)));
			return manager;
		}

		/// <summary>Asserts the error of reading the absent string resource (the reader is made over no stream).</summary>
		public static void IsHiddenStringStop(Exception error) => Assert.Equal("input", Assert.IsType<ArgumentNullException>(error).ParamName);

		public static Order NewOrder(Security security, Portfolio portfolio, OrderDirections direction, int volume)
			=> new Order { Trader = security.Trader, Security = security, Portfolio = portfolio, Direction = direction, Volume = volume };
	}
}
