/*
 * Checks that MyBlackScholes prices options served through the terminal the way the Black–Scholes
 * formula computed here does. The constructor connects a QuikTrader to _terminal, starts export on
 * Connected if it is not already running, and waits for at least twelve securities with every
 * option showing a positive volatility, because the premium depends on it. The tests then compare
 * premiums, check that a future has none, and check that the default mode needs the underlying's
 * last trade.
 */
namespace Tests.OptionPremiumExample
{
	using System;
	using System.Linq;

	using StockSharp.Algo.Derivatives;
	using StockSharp.BusinessEntities;
	using StockSharp.Messages;
	using StockSharp.Quik;

	using Xunit;

	public class OptionPremiumTests : IDisposable
	{
		private readonly QuikStandIn _terminal = new();
		private readonly QuikTrader _trader;

		public OptionPremiumTests()
		{
			_trader = new QuikTrader { LuaFixServerAddress = _terminal.Address };
			_trader.Connected += () =>
			{
				// The guard keeps export from starting twice if Connected fires again.
				if (!_trader.IsExportStarted)
					_trader.StartExport();
			};
			_trader.Connect();
			Waiting.Until(() => _trader.Securities.Count() >= 12 && _trader.Securities.All(s => s.Type != SecurityTypes.Option || s.Volatility > 0));
		}

		public void Dispose()
		{
			_trader.Dispose();
			_terminal.Dispose();
		}

		// The normal distribution by its series, independent of the library's approximation.
		private static double N(double x)
		{
			// This sums the Taylor series of the integral of exp(-t²/2) from 0 to x: each term is
			// (-1)^n x^(2n+1) / (2^n n!) divided by 2n+1. At x = 0 the sum is 0 and N returns 0.5.
			double sum = 0, term = x;

			for (var n = 0; n < 100; n++)
			{
				sum += term / (2 * n + 1);
				term *= -x * x / 2 / (n + 1);
			}

			return 0.5 + sum / Math.Sqrt(2 * Math.PI);
		}

		[Fact]
		public void PremiumOfServedOptionsMatchesTheFormula()
		{
			foreach (var code in new[] { "RI115000BC7", "RI117500BO7" })
			{
				var option = _trader.Securities.Single(s => s.Code == code);
				Assert.Equal("RIH7@FORTS", option.UnderlyingSecurityId);

				var s = 116000.0;
				var k = (double)option.Strike;
				// The time to expiry in years is read from the current clock, so the model must
				// use nearly the same moment to stay within 0.05.
				var t = (option.ExpiryDate.Value - DateTimeOffset.Now).TotalDays / 365;
				// The volatility is given in percent, so 30 becomes 0.3 before it is scaled by √t.
				var v = (double)option.Volatility / 100 * Math.Sqrt(t);
				var d1 = (Math.Log(s / k) + v * v / 2) / v;
				// A call is S·N(d1) − K·N(d1 − v), and a put is K·N(v − d1) − S·N(−d1); no
				// interest rate term is used.
				var expected = option.OptionType == OptionTypes.Call ? s * N(d1) - k * N(d1 - v) : k * N(v - d1) - s * N(-d1);

				var premium = new MyBlackScholes(option).Premium(116000m);

				Assert.InRange(Math.Abs(expected - (double)premium), 0, 0.05);
				Assert.True(premium > 0);
			}
		}

		[Fact]
		public void FutureHasNoPremium()
		{
			var future = _trader.Securities.Single(s => s.Id == "RIH7@FORTS");
			// The future is not an option, so asking for its premium throws.
			Assert.Throws<InvalidOperationException>(() => new MyBlackScholes(future).Premium(116000m));
		}

		[Fact]
		public void DefaultPriceModeReadsTheUnderlyingsLastTrade()
		{
			var option = _trader.Securities.Single(s => s.Code == "RI115000BC7");
			var underlying = _trader.Securities.Single(s => s.Id == option.UnderlyingSecurityId);
			var model = new BlackScholes(option);

			// Without a price, Premium reads the underlying's last trade; none exists before
			// trades are registered, so it throws.
			Assert.Throws<InvalidOperationException>(() => model.Premium());

			_trader.RegisterTrades(underlying);
			Waiting.Until(() => underlying.LastTrade != null);
			Assert.True(model.Premium() > 0);
		}
	}
}
