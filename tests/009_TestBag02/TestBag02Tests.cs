/*
 * Runs Strategy03 on a RealTimeEmulationTrader fed by a QuikTrader market data adapter at
 * _terminal. Event handlers pick up the portfolio and the RIM7@FORTS security and subscribe to its
 * data, and the test waits for both the portfolio and a best ask before starting the strategy. It
 * then checks that the strategy flips its position 1, −1, 1 using market orders.
 */
namespace Tests.TestBag02
{
	using System;
	using System.Collections.Concurrent;
	using System.Linq;

	using global::TestBag02;

	using StockSharp.Algo;
	using StockSharp.Algo.Testing;
	using StockSharp.BusinessEntities;
	using StockSharp.Messages;
	using StockSharp.Quik;

	using Xunit;

	public class TestBag02Tests : IDisposable
	{
		private readonly QuikStandIn _terminal = new();

		public void Dispose() => _terminal.Dispose();

		[Fact]
		public void StrategyFlipsItsPositionOnMarketOrders()
		{
			// As 009's InitDemoConnect builds it, at the stand-in's address.
			var quik = new QuikTrader { LuaFixServerAddress = _terminal.Address, LuaLogin = "quik" };
			using var connector = new RealTimeEmulationTrader<IMessageAdapter>(quik.MarketDataAdapter, new Portfolio { Name = "Симулятор", BeginValue = 100000 }, true);
			Portfolio portfolio = null;
			Security ri = null;
			// The ??= keeps the first match, so later portfolio batches do not replace it.
			connector.NewPortfolios += ps => portfolio ??= ps.FirstOrDefault(p => p.Name == "Симулятор");
			connector.NewSecurities += ss =>
			{
				// Security info and trades are subscribed as soon as RIM7 arrives in any batch.
				foreach (var s in ss.Where(s => s.Id == "RIM7@FORTS"))
				{
					connector.RegisterSecurity(s);
					connector.RegisterTrades(s);
					ri = s;
				}
			};
			connector.Connect();
			Waiting.Until(() => portfolio != null && ri?.BestAsk != null);

			var strategy = new Strategy03 { Connector = connector, Portfolio = portfolio, Security = ri, Volume = 1 };
			var positions = new ConcurrentQueue<decimal>();
			strategy.PositionChanged += () => positions.Enqueue(strategy.Position);
			strategy.Start();

			// Each fill re-arms the other side only when WhenMatched sees the new position.
			Waiting.Until(() => positions.Count >= 3, 40);
			Assert.Equal(new[] { 1m, -1m, 1m }, positions.Take(3));
			var trades = strategy.MyTrades.Take(3).ToArray();
			// The volumes are 1, 2 and 2: the first trade opens from zero, and each flip closes 1
			// lot and opens 1 the other way, giving positions 0 → 1 → −1 → 1.
			Assert.Equal(new[] { 1m, 2m, 2m }, trades.Select(t => t.Trade.Volume));
			Assert.Equal(new[] { Sides.Buy, Sides.Sell, Sides.Buy }, trades.Select(t => t.Order.Direction));
			Assert.All(trades, t => Assert.Equal(OrderTypes.Market, t.Order.Type));
		}
	}
}
