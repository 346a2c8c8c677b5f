/*
 * Answers a connect request with a connect message and each order registration with three
 * execution messages: Active with the full balance, a trade for the whole volume at the order's
 * price, then Done with balance 0. All three carry a fixed server time.
 */
namespace Tests.Algo
{
	using System;

	using Ecng.Common;

	using StockSharp.Messages;

	/// <summary>
	/// An adapter that accepts the connection and fills every order at its price: Active, Trade, Done.
	/// </summary>
	internal sealed class TestAdapter : MessageAdapter
	{
		public TestAdapter()
			: base(new IdGenerator())
		{
			// Only order registration is declared as supported.
			AddSupportedMessage(MessageTypes.OrderRegister);
		}

		/// <summary>
		/// Public and shared with StrategyTests' SendTick, so fills and ticks draw from one trade
		/// id sequence.
		/// </summary>
		public long NextTradeId = 1;

		protected override void OnSendInMessage(Message message)
		{
			switch (message)
			{
				case ConnectMessage:
					SendOutMessage(new ConnectMessage());
					break;

				case OrderRegisterMessage reg:
				{
					var time = new DateTimeOffset(2020, 1, 1, 12, 0, 0, TimeSpan.Zero);
					// The order id reuses the registration's transaction id, and all three
					// messages refer back to that transaction.
					SendOutMessage(new ExecutionMessage { ExecutionType = ExecutionTypes.Order, SecurityId = reg.SecurityId, OriginalTransactionId = reg.TransactionId, OrderId = reg.TransactionId, OrderState = OrderStates.Active, Balance = reg.Volume, ServerTime = time });
					SendOutMessage(new ExecutionMessage { ExecutionType = ExecutionTypes.Trade, SecurityId = reg.SecurityId, OriginalTransactionId = reg.TransactionId, TradeId = NextTradeId++, TradePrice = reg.Price, Volume = reg.Volume, ServerTime = time });
					SendOutMessage(new ExecutionMessage { ExecutionType = ExecutionTypes.Order, SecurityId = reg.SecurityId, OriginalTransactionId = reg.TransactionId, OrderState = OrderStates.Done, Balance = 0, ServerTime = time });
					break;
				}
			}
		}
	}
}
