/*
 * Runs a RealTimeEmulationTrader over Feed, a message adapter whose market data the test pushes by
 * hand, and checks how the emulator fills, cancels and rejects orders. Quote sends one Level1 best
 * bid and ask and waits until the security exists. Tick sends a trade at a given price, and
 * Register places a one-lot order on the test portfolio. Every test uses one security id, and
 * OrdersFailed is collected into _fails.
 */
namespace Tests.Algo
{
	using System;
	using System.Collections.Concurrent;
	using System.Linq;

	using Ecng.Common;

	using StockSharp.Algo;
	using StockSharp.Algo.Testing;
	using StockSharp.BusinessEntities;
	using StockSharp.Messages;

	using Xunit;

	public class MarketEmulatorTests : IDisposable
	{
		/// <summary>Market data that the test sends out by hand.</summary>
		private sealed class Feed : MessageAdapter
		{
			public Feed()
				: base(new IdGenerator())
			{
				AddSupportedMessage(MessageTypes.MarketData);
			}

			/// <summary>
			/// Answers a ConnectMessage with a ConnectMessage so the connection completes; every
			/// other incoming message is ignored.
			/// </summary>
			protected override void OnSendInMessage(Message message)
			{
				if (message is ConnectMessage)
					SendOutMessage(new ConnectMessage());
			}
		}

		private static readonly SecurityId _secId = new() { SecurityCode = "RIH7", BoardCode = "FORTS" };
		private readonly Feed _feed = new();
		private readonly Portfolio _portfolio = new() { Name = "P", BeginValue = 1000 };
		private readonly RealTimeEmulationTrader<Feed> _trader;
		private readonly ConcurrentQueue<OrderFail> _fails = new();

		public MarketEmulatorTests()
		{
			_trader = new RealTimeEmulationTrader<Feed>(_feed, _portfolio, true);
			_trader.OrdersFailed += fs => fs.ToList().ForEach(_fails.Enqueue);
			_trader.Connect();
			// Waits until the emulator has published a portfolio, so orders can be registered.
			Waiting.Until(() => _trader.Portfolios.Any());
		}

		public void Dispose() => _trader.Dispose();

		private Order Register(Security security, Sides side, OrderTypes type, decimal price)
		{
			var order = new Order { Security = security, Portfolio = _portfolio, Direction = side, Type = type, Price = price, Volume = 1 };
			_trader.RegisterOrder(order);
			return order;
		}

		private Security Quote(decimal bid, decimal ask)
		{
			// Sends one Level1 change with the best bid and ask, then waits for the trader to
			// create the security. The first security is the right one because only _secId is ever
			// sent.
			_feed.SendOutMessage(new Level1ChangeMessage { SecurityId = _secId, ServerTime = DateTimeOffset.Now }.Add(Level1Fields.BestBidPrice, bid).Add(Level1Fields.BestAskPrice, ask));
			Security security = null;
			Waiting.Until(() => (security = _trader.Securities.FirstOrDefault()) != null);
			return security;
		}

		private void Tick(decimal price)
		{
			// Every tick carries trade id 1 and volume 1, with the current time.
			_feed.SendOutMessage(new ExecutionMessage { ExecutionType = ExecutionTypes.Tick, SecurityId = _secId, TradeId = 1, TradePrice = price, Volume = 1, ServerTime = DateTimeOffset.Now });
		}

		[Fact]
		public void RestingLimitFillsOnATradeThroughItsPriceOrATouchWithMatchOnTouch()
		{
			// Bid 99 and ask 101, so a buy limit at 100 rests inside the spread.
			var security = Quote(99, 101);
			var buy = Register(security, Sides.Buy, OrderTypes.Limit, 100);
			Waiting.Until(() => buy.State == OrderStates.Active);

			// A trade exactly at the buy price; without MatchOnTouch the buy stays Active, as
			// checked after the sell is placed.
			Tick(100);
			var sell = Register(security, Sides.Sell, OrderTypes.Limit, 102);
			Waiting.Until(() => sell.State == OrderStates.Active);
			Assert.Equal(OrderStates.Active, buy.State);

			// A trade below the buy price fills it, at the order's own price of 100 and not at
			// 99.5.
			Tick(99.5m);
			Waiting.Until(() => buy.IsMatched());
			Assert.Equal(100m, buy.GetAveragePrice(_trader));

			// Once MatchOnTouch is on, a trade exactly at the sell price of 102 fills the sell.
			_trader.EmulationAdapter.Emulator.Settings.MatchOnTouch = true;
			Tick(102);
			Waiting.Until(() => sell.IsMatched());
		}

		[Fact]
		public void CancelledOrderIsDoneWithItsBalance()
		{
			// The limit at 90 sits below the bid of 99, so it rests until it is cancelled.
			var buy = Register(Quote(99, 101), Sides.Buy, OrderTypes.Limit, 90);
			Waiting.Until(() => buy.State == OrderStates.Active);

			_trader.CancelOrder(buy);

			Waiting.Until(() => buy.IsCanceled());
			// The cancelled order has no trades, so it has no average price.
			Assert.Null(buy.GetAveragePrice(_trader));
		}

		[Fact]
		public void MarketOrderWithoutAnyPriceFails()
		{
			// This security is never quoted, so the emulator has no price for a market order.
			var security = new Security { Id = "SIH7@FORTS", Code = "SIH7", Board = ExchangeBoard.Forts };

			var order = Register(security, Sides.Buy, OrderTypes.Market, 0);

			Waiting.Until(() => _fails.Any());
			Assert.Same(order, _fails.Single().Order);
			Assert.Equal(OrderStates.Failed, order.State);
			// The error text must not contain unfilled "{" placeholders.
			Assert.DoesNotContain("{", _fails.Single().Error.Message);
		}
	}
}
