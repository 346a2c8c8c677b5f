/*
 * Sends transactions through a dedicated reply-stream sender and matches answers from a
 * replication session back to pending transactions by id. Submit records a transaction before
 * writing it. The session handler removes the entry when a data or timeout reply arrives. It then
 * builds an answer transaction, which subscribers receive alongside the original.
 */
using System;

using Ecng.Collections;
using Ecng.Common;

using StockSharp.Localization;
using StockSharp.Plaza;

internal sealed class PlazaTransactionSession : Disposable, ITransactionFeed
{
	private readonly ISessionConnection _replStream;
	private readonly ITransactionSender _replStreamOwn;
	private Action<Transaction, Transaction> _newTransaction;

	private readonly SynchronizedDictionary<long, Transaction> _transactions = new SynchronizedDictionary<long, Transaction>();

	public PlazaTransactionSession(IConnectionSettings connection, TransactionManager transactionManager)
	{
		var uniqueKey = connection.GetAddress().To<string>().Replace('.', '_').Replace(':', '_') + '-' + connection.GetAppName();
		var replStreamName = @"FORTS_REPL_REPLSTREAM_" + uniqueKey;
		// The reply timeout is the transaction manager's timeout in whole milliseconds, truncated
		// by the int cast.
		var options = $"replstream_name={replStreamName};timeout_msec={((int)transactionManager.TransactionTimeOut.TotalMilliseconds)};read_own_data={P2ClientGateMTA64.P2ClientGate.REPL_READ_ANY}";

		_replStreamOwn = ((IConnectionFactory)connection.GetConnection()).CreateSender(options);
		_replStreamOwn.Connect(null);

		// The session name wraps the reply-stream name in parentheses after the FORTS_REPL_ key.
		_replStream = ((IConnectionFactory)connection.GetConnection()).OpenSession($@"FORTS_REPL_{uniqueKey}({replStreamName})");
		_replStream.Connect(null);
		_replStream.AddSessionHandler(OnReplStreamNewMessage);
	}

	void ITransactionFeed.SubscribeUpdates(Action<Transaction, Transaction> handler)
	{
		_newTransaction += handler;
	}

	void ITransactionFeed.UnsubscribeUpdates(Action<Transaction, Transaction> handler)
	{
		_newTransaction -= handler;
	}

	void ITransactionFeed.Submit(Transaction transaction)
	{
		// The entry is stored before the write, so a reply arriving immediately can still be
		// matched.
		_transactions.Add(transaction.Id, transaction);

		_replStreamOwn.Write(transaction);
	}

	private void OnReplStreamNewMessage(PlazaMessage message)
	{
		Transaction answerTransaction;
		Transaction oldTransaction;

		switch (message.MessageType)
		{
			// Open and close notices carry no transaction and produce no callback.
			case MessageType.MsgOpen:
			case MessageType.MsgClose:
				return;

			case MessageType.MsgData:
				var transactionResult = (DataMessage)message;

				oldTransaction = _transactions.TryGetValue(transactionResult.TransactionId);
				// Replies for unknown or already handled ids are dropped; the Remove check means
				// that of two threads racing on the same id, only one reports it.
				if (oldTransaction == null || !_transactions.Remove(transactionResult.TransactionId))
					return;

				answerTransaction = new Transaction();
				answerTransaction.SetErrorInfo(transactionResult.ErrorCode == 0
					? null
					: new PlazaException(transactionResult.ErrorCode, transactionResult.ErrorMessage));
				answerTransaction.SetResultText(transactionResult.ErrorMessage);

				// Result fields are read only on success, and the field chosen depends on the
				// original transaction's name; names not listed get no extra data.
				if (answerTransaction.ErrorInfo == null)
				{
					switch (oldTransaction.Name)
					{
						case "RegisterOrderSync":
						case "RegisterOptionOrderSync":
						case "FutMoveOrder":
						case "OptMoveOrder":
							answerTransaction.OrderId = (long)transactionResult.GetField("replID");
							break;

						case "DeleteOrderSync":
						case "DeleteOptionOrderSync":
							answerTransaction.Volume = (int)transactionResult.GetField("amount");
							break;

						case "DeleteOrderGroupSync":
						case "DeleteOptionOrderGroupSync":
							answerTransaction.SetOrderCount((int)transactionResult.GetField("num_canceled"));
							break;

						case "ReplaceOrderSync":
						case "ReplaceOptionOrderSync":
							answerTransaction.FirstOrderId = (long)transactionResult.GetField("buy_order_id");
							var secondOrderId = (long)transactionResult.GetField("sell_order_id");
							// A zero sell order id leaves SecondOrderId unset.
							if (secondOrderId != 0)
								answerTransaction.SecondOrderId = secondOrderId;
							break;
					}
				}
				break;

			case MessageType.MsgP2MQTimeout:
				var timeout = (TimeoutMessage)message;

				oldTransaction = _transactions.TryGetValue(timeout.TransactionId);
				if (oldTransaction == null || !_transactions.Remove(timeout.TransactionId))
					return;

				answerTransaction = new Transaction();
				// A timeout is reported as a PlazaException with code 0.
				answerTransaction.SetErrorInfo(new PlazaException(0, LocalizedStrings.Str2769));

				break;

			default:
				// Any other message type causes an exception.
				throw new ArgumentOutOfRangeException(nameof(message), message.MessageType, LocalizedStrings.Str2770);
		}

		// Subscribers receive the original transaction first and the answer second.
		_newTransaction.SafeInvoke(oldTransaction, answerTransaction);
	}

	protected override void DisposeManaged()
	{
		_replStreamOwn.Dispose();
		_replStream.Dispose();

		base.DisposeManaged();
	}
}
