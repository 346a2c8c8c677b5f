/*
 * Simulates an exchange for testing. MarketEmulator keeps a best bid, best ask and last trade
 * price per security, fills orders against them and returns the resulting order states and trades.
 * EmulationMessageAdapter feeds the emulator both another adapter's market data and the orders
 * sent to it. Limit orders that cannot fill at once rest until a quote or tick crosses their
 * price, and every fill is for the full volume.
 */
namespace StockSharp.Algo.Testing
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Ecng.Common;

	using StockSharp.Messages;

	/// <summary>
	/// Settings of the <see cref="MarketEmulator"/>.
	/// </summary>
	public class MarketEmulatorSettings
	{
		/// <summary>
		/// Whether a resting limit order fills when a trade only touches its price.
		/// </summary>
		public bool MatchOnTouch { get; set; }
	}

	/// <summary>
	/// Matches orders against the market data it sees: best quotes (book or level1) and tick trades.
	/// </summary>
	public class MarketEmulator
	{
		private sealed class SecurityState
		{
			/// <summary>
			/// Bid, Ask and Last stay null until a message sets them.
			/// </summary>
			public decimal? Bid, Ask, Last;
			public readonly List<OrderRegisterMessage> Orders = new List<OrderRegisterMessage>();
		}

		private readonly Dictionary<SecurityId, SecurityState> _states = new Dictionary<SecurityId, SecurityState>();
		private DateTimeOffset _time;
		/// <summary>
		/// Order ids count from 1 as orders become active, and trade ids count from 1 per fill.
		/// </summary>
		private long _orderId;
		private long _tradeId;

		/// <summary>
		/// The settings.
		/// </summary>
		public MarketEmulatorSettings Settings { get; } = new MarketEmulatorSettings();

		/// <summary>
		/// Take in a market-data message or an order request; the replies (order states, own trades) are returned.
		/// </summary>
		public IEnumerable<Message> Process(Message message)
		{
			var replies = new List<Message>();

			// The lock serializes the other adapter's market data and the requests sent in, since
			// both reach this method and change the same states and counters.
			lock (_states)
			{
				switch (message)
				{
					case TimeMessage time:
						_time = time.ServerTime;
						break;

					case Level1ChangeMessage l1:
					{
						var state = GetState(l1.SecurityId, l1.ServerTime);

						if (l1.Changes.TryGetValue(Level1Fields.BestBidPrice, out var bid))
							state.Bid = bid.To<decimal>();

						if (l1.Changes.TryGetValue(Level1Fields.BestAskPrice, out var ask))
							state.Ask = ask.To<decimal>();

						if (l1.Changes.TryGetValue(Level1Fields.LastTradePrice, out var last))
							state.Last = last.To<decimal>();

						MatchQuotes(state, replies);
						break;
					}

					case QuoteChangeMessage quotes:
					{
						var state = GetState(quotes.SecurityId, quotes.ServerTime);
						// A book replaces both sides: the highest bid and the lowest ask are
						// taken, and an empty side becomes null. Example: bids 99 and 98 with asks
						// 101 and 102 give Bid 99 and Ask 101.
						state.Bid = quotes.Bids.Any() ? quotes.Bids.Max(q => q.Price) : null;
						state.Ask = quotes.Asks.Any() ? quotes.Asks.Min(q => q.Price) : null;
						MatchQuotes(state, replies);
						break;
					}

					case ExecutionMessage { ExecutionType: ExecutionTypes.Tick, TradePrice: decimal price } tick:
					{
						var state = GetState(tick.SecurityId, tick.ServerTime);
						state.Last = price;

						foreach (var order in state.Orders.ToArray())
						{
							// Example: a buy at 100 is touched by a trade at 100 or below. It
							// fills on a trade at 99, but on a trade at exactly 100 only when
							// MatchOnTouch is set. The fill is always at the order's price, not
							// the trade's.
							var touched = order.Side == Sides.Buy ? price <= order.Price : price >= order.Price;

							if (touched && (price != order.Price || Settings.MatchOnTouch))
								Fill(state, order, order.Price, replies);
						}

						break;
					}

					case OrderRegisterMessage reg:
						Register(reg, replies);
						break;

					case OrderCancelMessage cancel:
					{
						var state = GetState(cancel.SecurityId, default);
						var order = state.Orders.FirstOrDefault(o => o.TransactionId == cancel.OrderTransactionId);

						if (order == null)
						{
							replies.Add(new ErrorMessage { Error = new InvalidOperationException("The order to cancel is not active.") });
							break;
						}

						state.Orders.Remove(order);
						// The cancel reply reports the whole volume as balance, since an order is
						// never partly filled.
						replies.Add(CreateOrderState(order, OrderStates.Done, order.Volume));
						break;
					}
				}
			}

			return replies;
		}

		private SecurityState GetState(SecurityId securityId, DateTimeOffset time)
		{
			// A default time means the message carried none, so the clock keeps its last value.
			if (time != default)
				_time = time;

			if (!_states.TryGetValue(securityId, out var state))
				_states.Add(securityId, state = new SecurityState());

			return state;
		}

		private void Register(OrderRegisterMessage reg, List<Message> replies)
		{
			var state = GetState(reg.SecurityId, default);
			// A buy is matched against the ask and a sell against the bid.
			var quote = reg.Side == Sides.Buy ? state.Ask : state.Bid;

			if (reg.OrderType == OrderTypes.Market)
			{
				// With no quote on that side, the last trade price is used; with neither, the
				// order fails without ever getting an order id.
				var price = quote ?? state.Last;

				if (price == null)
				{
					replies.Add(new ExecutionMessage { ExecutionType = ExecutionTypes.Order, SecurityId = reg.SecurityId, OriginalTransactionId = reg.TransactionId, OrderState = OrderStates.Failed, Error = new InvalidOperationException("No price to match the market order."), ServerTime = Now });
					return;
				}

				replies.Add(CreateOrderState(reg, OrderStates.Active, reg.Volume));
				// A market order never rests: it was never added to Orders, so Fill's removal
				// finds nothing, and Fill only reports the trade and the done state.
				Fill(state, reg, price.Value, replies);
				return;
			}

			replies.Add(CreateOrderState(reg, OrderStates.Active, reg.Volume));

			// Any other order type is handled as a limit, and if it crosses at once it fills at
			// the quote. Example: a buy at 101 with the ask at 100 trades at 100.
			if (quote != null && (reg.Side == Sides.Buy ? quote <= reg.Price : quote >= reg.Price))
				Fill(state, reg, quote.Value, replies);
			else
				state.Orders.Add(reg);
		}

		private void MatchQuotes(SecurityState state, List<Message> replies)
		{
			foreach (var order in state.Orders.ToArray())
			{
				// A lifted comparison with a null quote is false, so an order never fills against
				// a missing side. A resting order fills at its own price, and the loop runs over a
				// copy because Fill removes from the list.
				if (order.Side == Sides.Buy ? state.Ask <= order.Price : state.Bid >= order.Price)
					Fill(state, order, order.Price, replies);
			}
		}

		private void Fill(SecurityState state, OrderRegisterMessage order, decimal price, List<Message> replies)
		{
			state.Orders.Remove(order);
			replies.Add(new ExecutionMessage { ExecutionType = ExecutionTypes.Trade, SecurityId = order.SecurityId, OriginalTransactionId = order.TransactionId, TradeId = ++_tradeId, TradePrice = price, Volume = order.Volume, Side = order.Side, ServerTime = Now });
			replies.Add(CreateOrderState(order, OrderStates.Done, 0));
		}

		private ExecutionMessage CreateOrderState(OrderRegisterMessage order, OrderStates state, decimal balance)
		{
			// The counter moves only on Active, so each accepted order gets one id, while Done and
			// Failed replies leave OrderId null.
			if (state == OrderStates.Active)
				_orderId++;

			return new ExecutionMessage { ExecutionType = ExecutionTypes.Order, SecurityId = order.SecurityId, OriginalTransactionId = order.TransactionId, OrderId = state == OrderStates.Active ? _orderId : null, OrderState = state, Balance = balance, Price = order.Price, Side = order.Side, ServerTime = Now };
		}

		/// <summary>
		/// Before any timed message arrives, replies are stamped with the local wall-clock time.
		/// </summary>
		private DateTimeOffset Now => _time == default ? DateTimeOffset.Now : _time;
	}

	/// <summary>
	/// An adapter that executes orders in a <see cref="MarketEmulator"/> against the market data of another adapter.
	/// </summary>
	public class EmulationMessageAdapter : MessageAdapter
	{
		private readonly IMessageAdapter _marketDataAdapter;

		/// <summary>
		/// Initializes a new instance of the <see cref="EmulationMessageAdapter"/>.
		/// </summary>
		/// <param name="marketDataAdapter">The adapter whose market data the orders are matched against.</param>
		/// <param name="transactionIdGenerator">The generator of request ids.</param>
		public EmulationMessageAdapter(IMessageAdapter marketDataAdapter, IdGenerator transactionIdGenerator)
			: base(transactionIdGenerator)
		{
			if (marketDataAdapter == null)
				throw new ArgumentNullException(nameof(marketDataAdapter));

			_marketDataAdapter = marketDataAdapter;
			// Every message the market-data adapter sends out goes through the emulator, so its
			// quotes and ticks can fill resting orders.
			_marketDataAdapter.NewOutMessage += OnMarketData;
			AddSupportedMessage(MessageTypes.OrderRegister);
			AddSupportedMessage(MessageTypes.OrderCancel);
		}

		/// <summary>
		/// The emulator.
		/// </summary>
		public MarketEmulator Emulator { get; } = new MarketEmulator();

		private void OnMarketData(Message message)
		{
			foreach (var reply in Emulator.Process(message))
				SendOutMessage(reply);
		}

		/// <inheritdoc />
		protected override void OnSendInMessage(Message message)
		{
			switch (message.Type)
			{
				case MessageTypes.Connect:
					SendOutMessage(new ConnectMessage());
					break;

				case MessageTypes.Disconnect:
					SendOutMessage(new DisconnectMessage());
					break;

				default:
					// Anything other than connect and disconnect, orders and cancels included,
					// goes to the emulator, and its replies are sent out.
					OnMarketData(message);
					break;
			}
		}

		/// <inheritdoc />
		protected override void DisposeManaged()
		{
			// Unsubscribing stops the market-data adapter from calling into this adapter after
			// disposal.
			_marketDataAdapter.NewOutMessage -= OnMarketData;
			base.DisposeManaged();
		}
	}
}
