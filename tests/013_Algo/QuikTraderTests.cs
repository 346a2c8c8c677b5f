/*
 * Checks that a logon refused because of a wrong password is reported through ConnectionError,
 * that Connected is never raised, and that the error text has no unfilled placeholders.
 */
namespace Tests.Algo
{
	using System;
	using System.Security;

	using Ecng.Common;

	using StockSharp.Quik;

	using Xunit;

	public class QuikTraderTests : IDisposable
	{
		private readonly QuikStandIn _terminal = new();

		public void Dispose() => _terminal.Dispose();

		[Fact]
		public void RefusedLogonRaisesConnectionError()
		{
			using var trader = new QuikTrader { LuaFixServerAddress = _terminal.Address, LuaPassword = "wrong".To<SecureString>() };
			Exception error = null;
			var connected = false;

			trader.ConnectionError += e => error = e;
			trader.Connected += () => connected = true;
			trader.Connect();

			Waiting.Until(() => error != null);
			Assert.False(connected);
			Assert.DoesNotContain("{", error.Message);
		}
	}
}
