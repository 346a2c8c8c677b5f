/*
 * Runs PlazaTrader in CGate mode against the router that RouterTestBase serves on Port. It checks
 * that securities and their Level1 values stream in, that a table clear carries the router's
 * revision, that an order is registered and cancelled, and that a transaction time-out fails an
 * order. The constructor sets CGATE_ROUTER and CGATE_SCHEME before the trader exists, and Dispose
 * sets them back to null after disposing the trader. Each test waits on asynchronous events with
 * Waiting.Until.
 */
namespace Tests.Plaza
{
	using System;
	using System.Collections.Concurrent;
	using System.IO;
	using System.Linq;
	using System.Net;


	using StockSharp.BusinessEntities;
	using StockSharp.Messages;
	using StockSharp.Plaza;

	using Xunit;

	/// <summary>
	/// PlazaTrader over CGate (the in-process library stand-in) against the router stand-in. The
	/// library's settings are hidden ids, so the router address and the scheme file of the one
	/// replicated stream (FUTINFO_REPL) are handed to it through its settings CGATE_ROUTER and CGATE_SCHEME.
	/// </summary>
	public class PlazaCGateTests : RouterTestBase
	{
		private readonly PlazaTrader _trader;
		private readonly Portfolio _portfolio = new Portfolio { Name = "7FF0001" };

		public PlazaCGateTests()
		{
			var config = Path.Combine(Folder, "ini");
			// These variables are process-wide, so they are set here before the trader is created
			// and connected, and Dispose resets them for the next test.
			Environment.SetEnvironmentVariable("CGATE_ROUTER", "127.0.0.1:" + Port);
			Environment.SetEnvironmentVariable("CGATE_SCHEME", Path.Combine(config, "FUTINFO_REPL.ini"));

			_trader = new PlazaTrader { IsCGate = true, Address = new IPEndPoint(IPAddress.Loopback, Port), ConfigPath = config, PollTimeOut = TimeSpan.FromMilliseconds(50) };
			// Only the session contents table is synchronised, which is why only the FUTINFO_REPL
			// scheme file is handed over.
			_trader.SyncTables(new[] { _trader.TableRegistry.SessionContentsFuture.Id });
		}

		public override void Dispose()
		{
			// The trader is released first, and base.Dispose runs last.
			_trader.Dispose();
			Environment.SetEnvironmentVariable("CGATE_ROUTER", null);
			Environment.SetEnvironmentVariable("CGATE_SCHEME", null);
			base.Dispose();
		}

		private Security Connect()
		{
			_trader.Connect();
			// Waits for exactly two securities and the Connected state; First then throws if RIH4
			// is not one of them.
			Waiting.Until(() => _trader.Securities.Count() == 2 && _trader.ConnectionState == StockSharp.Algo.ConnectionStates.Connected);
			return _trader.Securities.First(s => s.Code == "RIH4");
		}

		private Order Register(Security security, decimal price)
		{
			var order = new Order { Security = security, Portfolio = _portfolio, Direction = Sides.Buy, Type = OrderTypes.Limit, Price = price, Volume = 1 };
			_trader.RegisterOrder(order);
			return order;
		}

		[Fact]
		public void ConnectStreamsSecuritiesAndTheirLevel1ThenDisconnects()
		{
			// A concurrent dictionary is used because the handler and the assertions may run on
			// different threads.
			var values = new ConcurrentDictionary<Level1Fields, object>();
			var disconnected = false;
			_trader.ValuesChanged += (s, changes, t1, t2) =>
			{
				// Only RIH4 changes are kept, and a later change of a field overwrites its earlier
				// value.
				if (s.Code == "RIH4")
					Array.ForEach(changes.ToArray(), c => values[c.Key] = c.Value);
			};
			_trader.Disconnected += () => disconnected = true;

			var rts = Connect();

			Assert.Equal(new[] { "RIH4", "SiH4" }, _trader.Securities.Select(s => s.Code).OrderBy(c => c));
			Assert.Equal(10m, rts.MinStepSize);
			// The wait is on MinPrice alone, so ClosePrice and MaxPrice must have arrived with it
			// or before it.
			Waiting.Until(() => values.ContainsKey(Level1Fields.MinPrice));
			Assert.Equal(110000m, values[Level1Fields.ClosePrice]);
			Assert.Equal(115000m, values[Level1Fields.MaxPrice]);
			Assert.Equal(105000m, values[Level1Fields.MinPrice]);

			_trader.Disconnect();
			Waiting.Until(() => disconnected);
			// After the Disconnected event, the stream manager must report no connection.
			Assert.False(_trader.StreamManager.IsConnected());
		}

		[Fact]
		public void ClearTakesTheRevisionOfTheRouter()
		{
			Connect();
			var table = _trader.TableRegistry.SessionContentsFuture;

			// The router clears the session contents table of FUTINFO_REPL with revision 5, and
			// the trader's table must take that revision.
			Router.Clear("FUTINFO_REPL", table.Name, 5);

			Waiting.Until(() => table.Revision == 5);
		}

		[Fact]
		public void OrderIsRegisteredAndCancelledByTheReplies()
		{
			var rts = Connect();

			var order = Register(rts, 109000m);
			// Id > 0 shows that the reply assigned an exchange id to the order.
			Waiting.Until(() => order.State == OrderStates.Active && order.Id > 0);

			_trader.CancelOrder(order);
			Waiting.Until(() => order.State == OrderStates.Done);
			// The balance stays at the full volume of 1 because nothing was filled before the
			// cancel.
			Assert.Equal(1m, order.Balance);
		}

		[Fact]
		public void TransactionTimeOutFailsTheOrder()
		{
			var fails = new ConcurrentBag<OrderFail>();
			_trader.OrdersFailed += f => Array.ForEach(f.ToArray(), fails.Add);
			// The zero time-out is set before Connect so that it is already in force when the
			// order is sent; the order must then fail with a PlazaException and keep a null Id.
			_trader.TransactionManager.TransactionTimeOut = TimeSpan.Zero;
			var rts = Connect();

			var order = Register(rts, 109000m);

			Waiting.Until(() => fails.Any(f => f.Order == order));
			Assert.Equal(OrderStates.Failed, order.State);
			Assert.IsType<PlazaException>(fails.First().Error);
			Assert.Null(order.Id);
		}
	}
}
