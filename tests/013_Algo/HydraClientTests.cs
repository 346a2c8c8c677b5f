/*
 * Runs HydraClient against a HydraServerHost listening on a free local port, one server per test.
 * The credentials live in the process-wide ServerCredentials.Instance; each test sets them before
 * it creates its client, and Dispose clears them so they cannot reach the next test.
 */
namespace Tests.Algo
{
	using System;
	using System.Linq;
	using System.Net;
	using System.ServiceModel;
	using System.Text;

	using HydraServer;

	using StockSharp.Algo;
	using StockSharp.Algo.History.Hydra;
	using StockSharp.BusinessEntities;
	using StockSharp.Messages;

	using Xunit;

	public class HydraClientTests : IDisposable
	{
		private readonly HydraServerHost _server;

		public HydraClientTests()
		{
			var port = Loopback.FreePort();

			_server = new HydraServerHost(port);
			_server.Start();
		}

		public void Dispose()
		{
			_server.Dispose();
			// Resets the shared credentials; without this a later test would start with this
			// test's login.
			ServerCredentials.Instance.Login = ServerCredentials.Instance.Password = null;
		}

		[Fact]
		public void LogsInAndGetsNewSecuritiesAndData()
		{
			ServerCredentials.Instance.Login = "hydra";
			ServerCredentials.Instance.Password = "secret";
			using var client = new HydraClient(_server.Address);
			var sber = new Security { Id = "SBER@MICEX" };

			// Asks for new securities when SBER@MICEX is already known; the expected result leaves
			// SBER out.
			var securities = client.GetNewSecurities(new[] { sber }).ToArray();

			Assert.Equal(new[] { "GAZP@MICEX", "RIM3@FORTS" }, securities.Select(s => s.Id));
			Assert.Equal("FORTS", securities[1].Board.Code);
			Assert.Equal(SecurityTypes.Future, securities[1].Type);
			// Securities that come from the server are not bound to any trader.
			Assert.Null(securities[1].Trader);

			var gazp = securities[0];
			// The result is keyed by security, then by data type, with raw bytes as values.
			var data = client.GetSecuritiesData(new[] { gazp, sber }, new DateTime(2013, 5, 20));

			Assert.Equal(new[] { typeof(SecurityChange) }, data[gazp].Keys);
			Assert.Equal(new[] { typeof(Trade), typeof(MarketDepth) }, data[sber].Keys);
			// The trade bytes are UTF-8 text: records are split by '|' and fields by ';' (id,
			// time, price, volume).
			Assert.Equal("1;10:00:00;98.50;10|2;10:00:01;98.51;5", Encoding.UTF8.GetString(data[sber][typeof(Trade)]));
		}

		[Fact]
		public void FailedLoginIsKept()
		{
			ServerCredentials.Instance.Login = "hydra";
			ServerCredentials.Instance.Password = "wrong";
			using var client = new HydraClient(_server.Address);

			// After a refused login, correcting the password on the same client still fails, so
			// the failure stays with that client.
			Assert.Throws<FaultException>(() => client.GetNewSecurities(Array.Empty<Security>()));
			ServerCredentials.Instance.Password = "secret";
			Assert.Throws<FaultException>(() => client.GetNewSecurities(Array.Empty<Security>()));
		}

		[Fact]
		public void RejectsMissingOrDuplicatedSecurities()
		{
			using var client = new HydraClient(_server.Address);

			// An empty list throws ArgumentOutOfRangeException; two ids that differ only in case
			// throw ArgumentException, so ids are compared without regard to case.
			Assert.Throws<ArgumentOutOfRangeException>(() => client.GetSecuritiesData(Array.Empty<Security>(), DateTime.Today));
			Assert.Throws<ArgumentException>(() => client.GetSecuritiesData(new[] { new Security { Id = "a@B" }, new Security { Id = "A@b" } }, DateTime.Today));
		}
	}
}
