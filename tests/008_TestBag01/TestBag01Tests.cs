/*
 * Drives Strategy02 through a RealTimeEmulationTrader whose market data comes from a LuaFix
 * adapter aimed at _terminal, while the emulator fills orders against _portfolio. One test checks
 * that a limit buy fills within the ask range and moves the position to 1. The other checks that a
 * strategy with no security gets a failed order and no trades.
 */
namespace Tests.TestBag01
{
	using System;
	using System.Collections.Concurrent;
	using System.Linq;
	using System.Security;

	using Ecng.Common;

	using global::TestBag01;

	using StockSharp.Algo;
	using StockSharp.Algo.Testing;
	using StockSharp.BusinessEntities;
	using StockSharp.Fix;
	using StockSharp.Messages;
	using StockSharp.Quik.Lua;

	using Xunit;

	public class TestBag01Tests : IDisposable
	{
		private readonly QuikStandIn _terminal = new();
		/// <summary>
		/// The starting value is 1,000,000, and it must still equal CurrentValue after connecting
		/// and before any trade.
		/// </summary>
		private readonly Portfolio _portfolio = new() { Name = "test", BeginValue = 1000 * 1000 };

		public void Dispose() => _terminal.Dispose();

		// As 008's window builds it, at the stand-in's address.
		private RealTimeEmulationTrader<IMessageAdapter> CreateTrader() => new(new LuaFixMarketDataMessageAdapter(new MillisecondIncrementalIdGenerator())
		{
			Login = "quik",
			Password = "quik".To<SecureString>(),
			Address = _terminal.Address,
			TargetCompId = "StockSharpMD",
			SenderCompId = "quik",
			Dialect = FixDialects.Quik,
			RequestAllSecurities = true
		}, _portfolio, true);

		[Fact]
		public void LimitBuyFillsAtTheTerminalsAsk()
		{
			using var trader = CreateTrader();
			trader.Connect();
			Security ri = null;
			// The predicate stores the found security in ri for use after the wait, and it also
			// waits for the portfolio to be known.
			Waiting.Until(() => (ri = trader.Securities.FirstOrDefault(s => s.Id == "RIH7@FORTS")) != null && trader.Portfolios.Contains(_portfolio));
			Assert.Same(trader, _portfolio.Trader);
			Assert.Equal(_portfolio.BeginValue, _portfolio.CurrentValue);

			trader.RegisterMarketDepth(ri);
			trader.RegisterSecurity(ri);
			trader.RegisterTrades(ri);
			// A best ask must exist before the strategy starts, since the fill is expected at the
			// ask.
			Waiting.Until(() => ri.BestAsk != null);

			var strategy = new Strategy02 { Connector = trader, Portfolio = _portfolio, Security = ri, Volume = 1 };
			var registered = new ConcurrentQueue<Order>();
			var positions = new ConcurrentQueue<decimal>();
			strategy.OrderRegistered += registered.Enqueue;
			strategy.PositionChanged += () => positions.Enqueue(strategy.Position);
			strategy.Start();

			// IsMatched requires the single registered order to be fully filled.
			Waiting.Until(() => registered.Count == 1 && registered.Single().IsMatched());
			var order = registered.Single();
			Assert.Equal(1m, positions.Single());
			var trade = strategy.MyTrades.Single().Trade;
			Assert.Same(ri, trade.Security);
			// The fill price must lie between 115000 and 115400, and it must equal the order's
			// average price.
			Assert.InRange(trade.Price, 115000m, 115400m);
			Assert.Equal(trade.Price, order.GetAveragePrice(trader));
		}

		[Fact]
		public void OrderWithoutSecurityFailsThroughTheStrategy()
		{
			using var trader = CreateTrader();
			// The security is null, so registration fails and the failure reaches the strategy's
			// OrderRegisterFailed event.
			var strategy = new Strategy02 { Connector = trader, Portfolio = _portfolio, Security = null, Volume = 1 };
			OrderFail fail = null;
			strategy.OrderRegisterFailed += f => fail = f;

			strategy.Start();

			Waiting.Until(() => fail != null);
			Assert.Equal(OrderStates.Failed, fail.Order.State);
			Assert.Empty(strategy.MyTrades);
		}
	}
}
