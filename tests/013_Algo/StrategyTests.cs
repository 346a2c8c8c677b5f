/*
 * Tests strategy rules, candle building, PnL and position tracking, and strategy storage on a
 * Connector whose only inner adapter is TestAdapter, which fills every order at once at its own
 * price. The constructor connects, sends one SBER tick at 100 so the security exists with a last
 * trade, and sets its step size and step price to 1. SendTick pushes more trades one second apart.
 * CreateStrategy starts a strategy on that security with a new portfolio. BatchTrader is a proxy
 * trader used to raise a batch of trades by hand.
 */
namespace Tests.Algo
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Reflection;
	using System.Threading;

	using Ecng.Serialization;

	using StockSharp.Algo;
	using StockSharp.Algo.Candles;
	using StockSharp.Algo.PnL;
	using StockSharp.Algo.Positions;
	using StockSharp.Algo.Storages;
	using StockSharp.Algo.Strategies;
	using StockSharp.BusinessEntities;
	using StockSharp.Messages;

	using Xunit;

	public class StrategyTests : IDisposable
	{
		private sealed class TestStrategy : Strategy
		{
			/// <summary>
			/// Makes the protected RegisterOrder callable from the tests.
			/// </summary>
			public void RegisterOrderOf(Order order) => RegisterOrder(order);

			public Order Trade(Sides side, decimal price, decimal volume)
			{
				var order = new Order { Security = Security, Portfolio = Portfolio, Direction = side, Type = OrderTypes.Limit, Price = price, Volume = volume };
				RegisterOrder(order);
				return order;
			}
		}

		private readonly Connector _connector = new();
		private readonly TestAdapter _adapter = new();
		private Security _security;

		public StrategyTests()
		{
			_connector.Adapter.InnerAdapters.Add(_adapter);
			_connector.Connect();
			Waiting.Until(() => _connector.ConnectionState == ConnectionStates.Connected);
			SendTick(100, 1);
			// Waits until the tick has created the security and set its last trade, and keeps that
			// security for every test.
			Waiting.Until(() => (_security = _connector.Securities.FirstOrDefault()) != null && _security.LastTrade != null);
			_security.MinStepSize = 1;
			// With a step size and step price of 1, one price unit is worth one money unit, so PnL
			// is the price difference times the volume.
			_security.MinStepPrice = 1;
		}

		public void Dispose() => _connector.Dispose();

		private static readonly SecurityId _secId = new() { SecurityCode = "SBER", BoardCode = "TQBR" };
		/// <summary>
		/// Static and advanced by SendTick, so every tick is one second after the one before it.
		/// </summary>
		private static DateTimeOffset _time = new(2020, 1, 1, 10, 0, 0, TimeSpan.Zero);

		private void SendTick(decimal price, decimal volume)
		{
			_time = _time.AddSeconds(1);
			// Trade ids come from the adapter's NextTradeId, the same counter its fills use, so
			// tick and fill ids never collide.
			_adapter.SendOutMessage(new ExecutionMessage { ExecutionType = ExecutionTypes.Tick, SecurityId = _secId, TradeId = _adapter.NextTradeId++, TradePrice = price, Volume = volume, ServerTime = _time });
		}

		private TestStrategy CreateStrategy()
		{
			var strategy = new TestStrategy { Connector = _connector, Security = _security, Portfolio = new Portfolio { Name = "P1" }, Volume = 1 };
			strategy.Start();
			return strategy;
		}

		[Fact]
		public void RulesFireOnRegistrationMatchAndPrice()
		{
			var strategy = CreateStrategy();
			var order = new Order { Security = _security, Portfolio = strategy.Portfolio, Direction = Sides.Buy, Type = OrderTypes.Limit, Price = 100, Volume = 2 };
			var events = new List<string>();
			decimal? priceSeen = null;

			// The rules are attached before the order is registered, so no event is missed; the
			// Matched rule runs only once.
			strategy.When(order.Registered()).Do(() => { lock (events) events.Add("registered"); });
			strategy.When(order.Matched()).Do(o => { lock (events) events.Add("matched " + o.Balance); }).Once();
			strategy.When(_security.LastTradePriceMore(5m)).Do(t => priceSeen = t.Price);

			strategy.RegisterOrderOf(order);

			// TestAdapter sends Active, Trade, then Done at once, so the expected events are
			// "registered" followed by a match with balance 0.
			Waiting.Until(() => { lock (events) return events.Count == 2; });
			Assert.Equal(new[] { "registered", "matched 0" }, events);
			// After the order is done, no rule whose name starts with "Execution order event"
			// remains on the strategy.
			Assert.DoesNotContain(strategy.Rules, r => r.Name.StartsWith("Execution order event"));

			// With the last price at 100 and an offset of 5, the 104 tick must not fire the rule
			// and the 106 tick must, as the assertion shows.
			SendTick(104, 1);
			SendTick(106, 1);
			Waiting.Until(() => priceSeen != null);
			Assert.Equal(106, priceSeen);
		}

		[Fact]
		public void CandlesAreBuiltFromTrades()
		{
			using var builder = new CandleBuilder(_connector) { IsSyncRegister = true };
			var finished = new List<Candle>();
			builder.CandlesFinished += (t, c) => { lock (finished) finished.AddRange(c); };

			// Tick candles of three trades each.
			var token = builder.Register(typeof(TickCandle), _security, 3);

			SendTick(10, 1);
			SendTick(12, 2);
			// The first three trades form one candle: open 10, high 12, low 9, close 9, volume
			// 1+2+3 = 6. The trade at 11 opens the next candle.
			SendTick(9, 3);
			SendTick(11, 4);

			Waiting.Until(() => { lock (finished) return finished.Count == 1; });
			var candle = finished[0];
			Assert.Equal((10m, 12m, 9m, 9m, 6m), (candle.OpenPrice, candle.HighPrice, candle.LowPrice, candle.ClosePrice, candle.TotalVolume));
			Assert.Equal(CandleStates.Finished, candle.State);
			Assert.Same(token, candle.Token);
			Assert.Equal(11m, token.GetCandle().OpenPrice);
		}

		[Fact]
		public void PnLAndPositionFollowOwnTrades()
		{
			var strategy = CreateStrategy();
			// Connector-wide PnL and position managers, checked against the strategy's own
			// figures.
			using var traderPnL = new TraderPnLManager(_connector);
			using var traderPosition = new TraderPositionManager(_connector);

			var buy = strategy.Trade(Sides.Buy, 10, 2);
			// Buys 2 at 10; TestAdapter fills it at once, so both positions reach 2.
			Waiting.Until(() => strategy.Position == 2 && traderPosition.Position == 2);

			strategy.Trade(Sides.Sell, 15, 2);
			Waiting.Until(() => strategy.Position == 0 && strategy.MyTrades.Count() == 2);
			Waiting.Until(() => traderPosition.Position == 0);
			// Sold 2 at 15 after buying 2 at 10: (15 − 10) × 2 = 10, for both the strategy and the
			// connector.
			Assert.Equal(10, strategy.PnL);
			Assert.Equal(10, traderPnL.PnL);
		}

		[Fact]
		public void StrategyActivityIsSaved()
		{
			var registry = new StorageRegistry(new MemoryStorage());
			using var monitor = new StrategyStorageMonitor(registry);
			var strategy = CreateStrategy();
			monitor.Strategies.Add(strategy);

			var order = strategy.Trade(Sides.Buy, 10, 1);
			// The info is loaded before the fill arrives, and the wait is on that same object, so
			// it must reflect later saves.
			var info = registry.Strategies.LoadByStrategyId(strategy.Id);
			Waiting.Until(() => info.MyTrades.Any());

			Assert.Equal(new[] { order }, info.Orders.ToArray());
			Assert.Same(order, info.MyTrades.Single().Order);
		}

		[Fact]
		public void StrategyOrderIsStoredWithItsTrade()
		{
			var registry = new StorageRegistry(new MemoryStorage());
			using var monitor = new StrategyStorageMonitor(registry);
			var strategy = CreateStrategy();
			monitor.Strategies.Add(strategy);
			var errors = new List<Exception>();
			_connector.Error += e => { lock (errors) errors.Add(e); };
			var registered = false;

			var order = strategy.BuyAtLimit(100);
			// The Registered rule is attached before the order is sent, so the event cannot pass
			// unseen.
			strategy.When(order.Registered()).Do(() => registered = true);
			strategy.RegisterOrderOf(order);

			var info = registry.Strategies.LoadByStrategyId(strategy.Id);
			Waiting.Until(() => registered && info.MyTrades.Any());
			Assert.Equal(new[] { order }, info.Orders.ToArray());
			Assert.Same(order, info.MyTrades.Single().Order);
			// Storing the order and its trade must not raise any connector error.
			Assert.Empty(errors);
		}

		[Fact]
		public void RulesFollowOnlyTheirOwnSecurityAndOrder()
		{
			var strategy = CreateStrategy();
			var trades = new List<Trade>();
			strategy.When(_security.LastTradePriceMore(5m)).Do(t => { lock (trades) trades.Add(t); });

			var other = new SecurityId { SecurityCode = "GAZP", BoardCode = "TQBR" };
			// A trade at 200 and an empty Level1 change for another security; the rule must ignore
			// both.
			_adapter.SendOutMessage(new ExecutionMessage { ExecutionType = ExecutionTypes.Tick, SecurityId = other, TradeId = _adapter.NextTradeId++, TradePrice = 200, Volume = 1, ServerTime = _time });
			_adapter.SendOutMessage(new Level1ChangeMessage { SecurityId = other, ServerTime = _time });
			SendTick(106, 1);
			Waiting.Until(() => { lock (trades) return trades.Count > 0; });
			Assert.All(trades, t => Assert.Same(_security, t.Security));

			var matched = new List<Order>();
			// Two orders at the same price, each with its own Matched rule; each rule must fire
			// for its own order only.
			var first = strategy.BuyAtLimit(100);
			strategy.When(first.Matched()).Do(o => { lock (matched) matched.Add(o); });
			strategy.RegisterOrderOf(first);
			Waiting.Until(() => first.State == OrderStates.Done);

			var second = strategy.BuyAtLimit(100);
			strategy.When(second.Matched()).Do(o => { lock (matched) matched.Add(o); });
			strategy.RegisterOrderOf(second);
			Waiting.Until(() => { lock (matched) return matched.Contains(second); });
			// Each order matched once and in order, so neither rule reacted to the other order.
			Assert.Equal(new[] { first, second }, matched);
		}

		/// <summary>
		/// A trader that raises a batch of trades at once, as an <see cref="ITrader"/> may.
		/// </summary>
		public class BatchTrader : DispatchProxy
		{
			public Action<IEnumerable<Trade>> NewTrades;

			protected override object Invoke(MethodInfo targetMethod, object[] args)
			{
				if (targetMethod.Name == "add_NewTrades")
					NewTrades += (Action<IEnumerable<Trade>>)args[0];

				return null;
			}
		}

		[Fact]
		public void RulesJudgeTheirOwnCandleAndEveryTradeOfABatch()
		{
			var strategy = CreateStrategy();
			using var builder = new CandleBuilder(_connector) { IsSyncRegister = true };
			var token = builder.Register(typeof(TimeFrameCandle), _security, TimeSpan.FromMinutes(1));
			// Moves time to 10:00 on the next day, so the first tick opens a fresh one-minute
			// candle.
			_time = new DateTimeOffset(_time.Date.AddDays(1).AddHours(10), TimeSpan.Zero);
			SendTick(50, 1);
			Candle candle = null;
			Waiting.Until(() => (candle = token.GetCandle())?.ClosePrice == 50);

			var fired = new List<Candle>();
			var changes = 0;
			// The rule watches only this candle's close above 51.
			strategy.When(candle.ClosePriceMoreAbsolute(51)).Do(c => { lock (fired) fired.Add(c); });
			builder.CandlesChanged += (t, c) => Interlocked.Increment(ref changes);
			// The trade at 52 moves this candle's close above 51. The later trades fall in the
			// next minute's candle and must not fire the rule, even though their closes are
			// higher.
			SendTick(52, 1);
			_time = _time.AddMinutes(1);
			SendTick(53, 1);
			SendTick(54, 1);
			Waiting.Until(() => Volatile.Read(ref changes) == 2);
			Assert.Equal(new[] { candle }, fired);

			var trader = DispatchProxy.Create<ITrader, BatchTrader>();
			var security = new Security { Id = "LKOH@TQBR", Trader = trader, LastTrade = new Trade { Price = 100 } };
			Trade seen = null;
			// The batch ends at 104, but the rule must see 106, so every trade in a batch is
			// judged and not only the last.
			strategy.When(security.LastTradePriceMoreAbsolute(105)).Do(t => seen = t);
			((BatchTrader)(object)trader).NewTrades(new[] { 100m, 106m, 104m }.Select(p => new Trade { Security = security, Price = p }).ToArray());
			Assert.Equal(106, seen?.Price);
		}

		[Fact]
		public void RuleOnNullOrderThrows()
		{
			// Building a rule on a null order throws ArgumentNullException.
			Assert.Throws<ArgumentNullException>(() => ((Order)null).Registered());
			Assert.Throws<ArgumentNullException>(() => ((Order)null).Matched());
		}

		[Fact]
		public void UnregisteredTokenIsRefused()
		{
			using var builder = new CandleBuilder(_connector) { IsSyncRegister = true };
			// Unregistering a token that was never registered, or registering the same type,
			// security and value twice, throws ArgumentException.
			Assert.Throws<ArgumentException>(() => builder.UnRegister(new CandleToken(typeof(TickCandle), _security, 3)));

			builder.Register(typeof(TickCandle), _security, 3);
			Assert.Throws<ArgumentException>(() => builder.Register(typeof(TickCandle), _security, 3));
		}
	}
}
