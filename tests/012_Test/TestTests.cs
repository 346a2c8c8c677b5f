/*
 * Connects a QuikTrader to the terminal run by _terminal and checks that the three chosen
 * securities are registered for depth, Level1 and trades. It also checks that a portfolio, trade
 * batches and a last trade with asks arrive, and that no empty SecuritiesChanged batch is raised.
 */
namespace Tests.Test
{
	using System;
	using System.Collections.Concurrent;
	using System.Linq;
	using System.Security;
	using System.Threading;

	using Ecng.Common;

	using StockSharp.BusinessEntities;
	using StockSharp.Quik;

	using Xunit;

	public class TestTests : IDisposable
	{
		private readonly QuikStandIn _terminal = new();

		public void Dispose() => _terminal.Dispose();

		[Fact]
		public void ClickConnectsRegistersAndRaisesEvents()
		{
			using var trader = new QuikTrader { LuaLogin = "quik", LuaFixServerAddress = _terminal.Address, LuaPassword = "quik".To<SecureString>() };
			var registered = new ConcurrentQueue<string>();
			var portfolios = new ConcurrentQueue<string>();
			var withLastTrade = new ConcurrentQueue<Security>();
			var tradeBatches = 0;
			var emptyChange = false;

			trader.NewSecurities += ss =>
			{
				// Only these three ids are registered, and each id is queued in registration order
				// for the list comparisons below.
				foreach (var s in ss.Where(s => s.Id is "SBER@TQBR" or "SBER@QJSIM" or "RIM8@FORTS"))
				{
					trader.RegisterMarketDepth(s);
					trader.RegisterSecurity(s);
					trader.RegisterTrades(s);
					registered.Enqueue(s.Id);
				}
			};
			trader.NewPortfolio += p => portfolios.Enqueue(p.Name);
			trader.NewTrades += ts => Interlocked.Increment(ref tradeBatches);
			trader.ValuesChanged += (sec, changes, server, local) =>
			{
				if (sec.LastTrade != null)
					withLastTrade.Enqueue(sec);
			};
			trader.SecuritiesChanged += ss => emptyChange |= !ss.Any();

			trader.Connect();
			// Connect is called a second time; the assertions still expect exactly three
			// registrations and matching registered lists.
			trader.Connect();

			// Waits until all three are registered, portfolio 7600v7m is known, a trade batch has
			// arrived and RIM8@FORTS has a last trade and at least one ask.
			Waiting.Until(() => registered.Count == 3 && portfolios.Contains("7600v7m") && tradeBatches > 0 && withLastTrade.Any(s => s.Id == "RIM8@FORTS" && s.AsksCount > 0));
			Assert.False(emptyChange);
			// The trader's registered depth and trade lists must hold the same ids in the same
			// order as the handler registered them.
			Assert.Equal(registered, trader.RegisteredMarketDepths.Select(s => s.Id));
			Assert.Equal(registered, trader.RegisteredTrades.Select(s => s.Id));
		}
	}
}
