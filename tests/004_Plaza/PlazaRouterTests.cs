/*
 * Runs PlazaTrader over the COM gateway against the router from RouterTestBase. It covers market
 * data (securities, quotes, Level1 values and trades), an order's life through register,
 * re-register, cancel and fill, and an error reply that fails an order. The constructor selects
 * six tables, and those decide which data reaches the tests. Event arguments are gathered in
 * concurrent collections because handlers may be raised off the test thread, and every check waits
 * on them with Waiting.Until.
 */
namespace Tests.Plaza
{
	using System;
	using System.Collections.Concurrent;
	using System.IO;
	using System.Linq;
	using System.Net;

	using Ecng.Collections;

	using StockSharp.BusinessEntities;
	using StockSharp.Messages;
	using StockSharp.Plaza;

	using Xunit;

	/// <summary>
	/// PlazaTrader over the COM gateway against the router stand-in (its data file p2router.txt), in a
	/// scratch folder where the gateway writes its files.
	/// </summary>
	public class PlazaRouterTests : RouterTestBase
	{
		private readonly PlazaTrader _trader;
		private readonly Portfolio _portfolio = new Portfolio { Name = "7FF0001" };

		public PlazaRouterTests()
		{
			_trader = new PlazaTrader { Address = new IPEndPoint(IPAddress.Loopback, Port), ConfigPath = Path.Combine(Folder, "ini"), PollTimeOut = TimeSpan.FromMilliseconds(50) };
			var r = _trader.TableRegistry;
			// Session, session contents, common, aggregation, trade and orders log tables are
			// synchronised; the quotes, Level1 values and trades asserted below come from these.
			r.SyncTables(new[] { r.SessionContentsFuture.Id, r.Session.Id, r.CommonFuture.Id, r.Aggregation5Future.Id, r.TradeFuture.Id, r.OrdersLogFuture.Id });
		}

		public override void Dispose()
		{
			_trader.Dispose();
			base.Dispose();
		}

		private Security Connect(string code)
		{
			_trader.Connect();
			// Exactly two securities and the Connected state must be present; First throws if the
			// requested code is absent.
			Waiting.Until(() => _trader.Securities.Count() == 2 && _trader.ConnectionState == StockSharp.Algo.ConnectionStates.Connected);
			return _trader.Securities.First(s => s.Code == code);
		}

		private Order Register(Security security, Sides side, decimal price, decimal volume)
		{
			var order = new Order { Security = security, Portfolio = _portfolio, Direction = side, Type = OrderTypes.Limit, Price = price, Volume = volume };
			_trader.RegisterOrder(order);
			return order;
		}

		[Fact]
		public void ConnectStreamsSecuritiesQuotesAndTradesThenDisconnects()
		{
			var trades = new ConcurrentBag<Trade>();
			var disconnected = false;
			_trader.NewTrade += trades.Add;
			_trader.Disconnected += () => disconnected = true;
			var common = _trader.TableRegistry.ColumnRegistry.CommonFuture;
			// The columns are added before Connect, so the common table's scheme includes best
			// prices and their amounts, which the bid and ask volume assertions rely on.
			_trader.TableRegistry.CommonFuture.Columns.AddRange(new[] { common.BestBuy, common.AmountToBuy, common.BestSell, common.AmountToSell });

			var level1 = new ConcurrentDictionary<Level1Fields, object>();
			// Changes of every security share one dictionary, so a later SiH4 change can overwrite
			// a field that RIH4 set.
			_trader.ValuesChanged += (s, changes, t1, t2) => Array.ForEach(changes.ToArray(), c => level1[c.Key] = c.Value);

			var rts = Connect("RIH4");

			Assert.Equal(new[] { "RIH4", "SiH4" }, _trader.Securities.Select(s => s.Code).OrderBy(c => c));
			// RIH4 quotes 109990 by 110010, and OpenInterest must be present before the volumes 5
			// and 3 are read.
			Waiting.Until(() => rts.BestBid?.Price == 109990m && rts.BestAsk?.Price == 110010m && level1.ContainsKey(Level1Fields.OpenInterest));
			Assert.Equal((5m, 3m), ((decimal)level1[Level1Fields.BestBidVolume], (decimal)level1[Level1Fields.BestAskVolume]));
			var si = _trader.Securities.First(s => s.Code == "SiH4");
			Waiting.Until(() => si.BestBid?.Price == 89990m && si.BestAsk?.Price == 90010m);
			// Three trades are expected: two of RIH4 at 110000 and 110010, and one of SiH4 at
			// 90000. The arrival order is not fixed, hence the OrderBy.
			Waiting.Until(() => trades.Count == 3);
			Assert.Equal(new[] { 110000m, 110010m }, trades.Where(t => t.Security == rts).Select(t => t.Price).OrderBy(p => p));
			Assert.Equal(90000m, trades.Single(t => t.Security == si).Price);

			_trader.Disconnect();
			Waiting.Until(() => disconnected);
			Assert.False(_trader.StreamManager.IsConnected());
		}

		[Fact]
		public void OrderIsRegisteredReplacedCancelledAndFilled()
		{
			var myTrades = new ConcurrentBag<MyTrade>();
			var fails = new ConcurrentBag<OrderFail>();
			_trader.NewMyTrade += myTrades.Add;
			_trader.OrdersFailed += f => Array.ForEach(f.ToArray(), fails.Add);
			var rts = Connect("RIH4");

			var order = Register(rts, Sides.Buy, 109000m, 1);
			Waiting.Until(() => order.State == OrderStates.Active && order.Id > 0);

			var moved = new Order { Security = rts, Portfolio = _portfolio, Direction = Sides.Buy, Type = OrderTypes.Limit, Price = 109500m, Volume = 2 };
			// Re-registering ends the old order as Done and gives the new order, at 109500 for 2
			// lots, its own Id.
			_trader.ReRegisterOrder(order, moved);
			Waiting.Until(() => moved.State == OrderStates.Active && order.State == OrderStates.Done);
			Assert.NotEqual(order.Id, moved.Id);

			_trader.CancelOrder(moved);
			Waiting.Until(() => moved.State == OrderStates.Done);
			// The balance equals the full volume of 2, so nothing was filled before the cancel.
			Assert.Equal(2m, moved.Balance);

			// A buy at 110020 is above the RIH4 ask of 110010, so it fills completely at 110010
			// for both lots, as the trade checks below assert.
			var filled = Register(rts, Sides.Buy, 110020m, 2);
			Waiting.Until(() => filled.State == OrderStates.Done && myTrades.Count == 1);
			var trade = myTrades.Single();
			Assert.Same(filled, trade.Order);
			Assert.Equal(110010m, trade.Trade.Price);
			Assert.Equal(2m, trade.Trade.Volume);

			// The cancel of the filled order is refused (order not found); a refused order sent after it
			// shows that the refusal has come.
			_trader.CancelOrder(filled);
			var refused = Register(rts, Sides.Sell, 120000m, 1);
			Waiting.Until(() => fails.Any(f => f.Order == refused));
			Assert.Equal(OrderStates.Done, filled.State);
			// The refused cancel must leave the filled order Done and raise no fail for it.
			Assert.DoesNotContain(fails, f => f.Order == filled);
		}

		[Fact]
		public void ErrorReplyFailsTheOrder()
		{
			var fails = new ConcurrentBag<OrderFail>();
			_trader.OrdersFailed += f => Array.ForEach(f.ToArray(), fails.Add);
			var rts = Connect("RIH4");

			// A sell at 120000 is answered with an error reply, so the order fails before any Id
			// is assigned.
			var order = Register(rts, Sides.Sell, 120000m, 1);

			Waiting.Until(() => fails.Any(f => f.Order == order));
			Assert.Equal(OrderStates.Failed, order.State);
			Assert.IsType<PlazaException>(fails.First().Error);
			Assert.Null(order.Id);
		}
	}
}
