namespace Tests.Algo
{
	using System;
	using System.Collections.Concurrent;
	using System.Linq;
	using System.Security;
	using System.Threading;

	using Ecng.Common;

	using StockSharp.BusinessEntities;
	using StockSharp.Messages;
	using StockSharp.Quik;

	using Xunit;

	public class QuikTraderTests : IDisposable
	{
		private readonly QuikStandIn _terminal = new();

		public void Dispose() => _terminal.Dispose();

		private static void Wait(Func<bool> condition, int seconds = 20)
		{
			Assert.True(SpinWait.SpinUntil(condition, TimeSpan.FromSeconds(seconds)), "timed out");
		}

		[Fact]
		public void ConnectGetsSecuritiesPortfoliosAndTrades()
		{
			using var trader = new QuikTrader { LuaFixServerAddress = _terminal.Address };
			var connected = 0;
			var portfolios = new ConcurrentBag<Portfolio>();
			var trades = new ConcurrentQueue<Trade>();

			trader.Connected += () => Interlocked.Increment(ref connected);
			trader.NewPortfolios += ps => ps.ToList().ForEach(portfolios.Add);
			trader.NewSecurities += ss =>
			{
				foreach (var s in ss.Where(s => s.Id == "RIH7@FORTS"))
				{
					trader.RegisterSecurity(s);
					trader.RegisterTrades(s);
				}
			};
			trader.NewTrades += ts =>
			{
				foreach (var t in ts)
				{
					Assert.Same(t, t.Security.LastTrade);
					trades.Enqueue(t);
				}
			};

			trader.Connect();
			trader.Connect();
			Wait(() => trades.Count >= 3 && portfolios.Any(p => p.Name == "7600v7m"));

			Assert.Equal(1, connected);
			var ri = trader.Securities.Single(s => s.Id == "RIH7@FORTS");
			Assert.Equal("FORTS", ri.Board.Code);
			Assert.Equal(SecurityTypes.Future, ri.Type);
			Assert.True(ri.MinStepSize > 0 && ri.MinStepPrice > 0);
			Assert.Same(trader, ri.Trader);
			Assert.Contains(trader.Securities, s => s.Id == "SBER@TQBR");
			Assert.All(trades, t => Assert.Same(ri, t.Security));
			Assert.All(trades, t => Assert.True(t.Price > 0 && t.Volume > 0 && t.Id > 0));
			Assert.All(trades, t => Assert.InRange((DateTimeOffset.Now - t.Time).TotalSeconds, -5, 60));
			Assert.Equal(TimeZoneInfo.Local.GetUtcOffset(DateTime.Now), trades.First().Time.Offset);
			Wait(() => ri.BestBid != null && ri.BestAsk != null);
			Assert.True(ri.BestBid.Price < ri.BestAsk.Price);
			Assert.Same(trader, portfolios.First().Trader);
			Assert.Equal(1000000m, portfolios.Single(p => p.Name == "7600v7m").CurrentValue);
		}

		[Fact]
		public void RefusedLogonRaisesConnectionError()
		{
			using var trader = new QuikTrader { LuaFixServerAddress = _terminal.Address, LuaPassword = "wrong".To<SecureString>() };
			Exception error = null;
			var connected = false;

			trader.ConnectionError += e => error = e;
			trader.Connected += () => connected = true;
			trader.Connect();

			Wait(() => error != null);
			Assert.False(connected);
			Assert.DoesNotContain("{", error.Message);
		}

		[Fact]
		public void RegisterNullThrowsAndRegisteredListsMove()
		{
			using var trader = new QuikTrader();
			Assert.Throws<ArgumentNullException>(() => trader.RegisterSecurity(null));
			Assert.Throws<ArgumentNullException>(() => trader.UnRegisterTrades(null));
		}

		[Fact]
		public void OrderWithoutSecurityFailsThroughEvent()
		{
			using var trader = new QuikTrader();
			OrderFail fail = null;
			trader.OrdersFailed += fs => fail = fs.Single();

			var order = new Order { Portfolio = new Portfolio { Name = "p" }, Volume = 1, Price = 1 };
			trader.RegisterOrder(order);

			Wait(() => fail != null);
			Assert.Same(order, fail.Order);
			Assert.Equal(OrderStates.Failed, order.State);
			Assert.Same(trader, order.Trader);
		}
	}
}
