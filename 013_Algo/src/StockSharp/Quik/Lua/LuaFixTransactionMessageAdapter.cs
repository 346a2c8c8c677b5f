/*
 * Turns StockSharp order registrations and cancels into FIX 4.4 NewOrderSingle and
 * OrderCancelRequest messages for the QUIK Lua FIX server. In the other direction, it turns
 * collateral reports and execution reports into portfolio values, trades and order states. The
 * ClOrdID sent is the StockSharp transaction id, and it ties each incoming execution report back
 * to its order through OriginalTransactionId.
 */
namespace StockSharp.Quik.Lua
{
	using System;
	using System.Globalization;

	using Ecng.Common;

	using QuickFix.Fields;
	using QuickFix.FIX44;

	using StockSharp.Fix;
	using StockSharp.Messages;

	using Message = StockSharp.Messages.Message;

	/// <summary>
	/// The transaction link to the QUIK terminal's Lua FIX server: portfolios and orders.
	/// </summary>
	public class LuaFixTransactionMessageAdapter : FixMessageAdapter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="LuaFixTransactionMessageAdapter"/>.
		/// </summary>
		public LuaFixTransactionMessageAdapter(IdGenerator transactionIdGenerator)
			: base(transactionIdGenerator)
		{
			AddSupportedMessage(MessageTypes.OrderRegister);
			AddSupportedMessage(MessageTypes.OrderCancel);
		}

		/// <inheritdoc />
		protected override void OnSendFixMessage(Message message)
		{
			switch (message)
			{
				case OrderRegisterMessage reg:
				{
					// Every side other than Buy is sent as SELL, and every order type other than
					// Market is sent as LIMIT. TransactTime is the current UTC time.
					var order = new NewOrderSingle(new ClOrdID(reg.TransactionId.To<string>()), new Symbol(reg.SecurityId.SecurityCode), new Side(reg.Side == Sides.Buy ? Side.BUY : Side.SELL),
						new TransactTime(DateTime.UtcNow), new OrdType(reg.OrderType == OrderTypes.Market ? OrdType.MARKET : OrdType.LIMIT));

					order.Set(new SecurityExchange(reg.SecurityId.BoardCode));
					order.Set(new Account(reg.PortfolioName));
					order.Set(new OrderQty(reg.Volume));

					// A price is set only on non-market orders.
					if (reg.OrderType != OrderTypes.Market)
						order.Set(new Price(reg.Price));

					Send(order);
					break;
				}

				case OrderCancelMessage cancel:
				{
					// OrigClOrdID is the transaction id the order was registered with, and ClOrdID
					// is the cancel's own id.
					Send(new OrderCancelRequest(new OrigClOrdID(cancel.OrderTransactionId.To<string>()), new ClOrdID(cancel.TransactionId.To<string>()), new Symbol(cancel.SecurityId.SecurityCode), new Side(Side.BUY), new TransactTime(DateTime.UtcNow)));
					break;
				}
			}
		}

		/// <inheritdoc />
		protected override void OnFixMessage(QuickFix.Message message)
		{
			switch (message)
			{
				case CollateralReport report:
				{
					// A report without TotalNetValue gives 0, and that one value fills both the
					// begin value and the current value.
					var value = report.IsSetField(Tags.TotalNetValue) ? decimal.Parse(report.GetString(Tags.TotalNetValue), CultureInfo.InvariantCulture) : 0m;

					SendOutMessage(new PortfolioChangeMessage { PortfolioName = report.GetString(Tags.Account), ServerTime = DateTimeOffset.Now }
						.Add(PositionChangeTypes.BeginValue, value)
						.Add(PositionChangeTypes.CurrentValue, value));

					break;
				}

				case ExecutionReport report:
				{
					var transId = report.GetString(Tags.ClOrdID).To<long>();
					var status = report.GetChar(Tags.OrdStatus);
					var time = DateTimeOffset.Now;

					// A fill produces a trade message ahead of the order update. This happens only
					// when LastQty is present and positive, and TradeId is taken as the hash code
					// of the ExecID text.
					if (report.IsSetField(Tags.LastQty) && report.GetDecimal(Tags.LastQty) > 0)
					{
						SendOutMessage(new ExecutionMessage
						{
							ExecutionType = ExecutionTypes.Trade,
							OriginalTransactionId = transId,
							TradeId = report.IsSetField(Tags.ExecID) ? report.GetString(Tags.ExecID).GetHashCode() : null,
							TradePrice = report.GetDecimal(Tags.LastPx),
							Volume = report.GetDecimal(Tags.LastQty),
							ServerTime = time,
						});
					}

					// An order update is always sent, after any trade. A non-numeric OrderID
					// leaves OrderId null, and REJECTED gives Failed with the server text, or a
					// default message, as the error. FILLED and CANCELED give Done, and every
					// other status, including partial fills, stays Active.
					SendOutMessage(new ExecutionMessage
					{
						ExecutionType = ExecutionTypes.Order,
						OriginalTransactionId = transId,
						OrderId = report.IsSetField(Tags.OrderID) && long.TryParse(report.GetString(Tags.OrderID), out var id) ? id : null,
						Balance = report.IsSetField(Tags.LeavesQty) ? report.GetDecimal(Tags.LeavesQty) : null,
						OrderState = status switch
						{
							OrdStatus.REJECTED => OrderStates.Failed,
							OrdStatus.FILLED or OrdStatus.CANCELED => OrderStates.Done,
							_ => OrderStates.Active,
						},
						Error = status == OrdStatus.REJECTED ? new InvalidOperationException(report.IsSetField(Tags.Text) ? report.GetString(Tags.Text) : "The order was refused.") : null,
						ServerTime = time,
					});

					break;
				}
			}
		}
	}
}
