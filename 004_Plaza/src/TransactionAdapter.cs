/*
 * Sends each submitted transaction to the gateway as a business message and matches the reply back
 * to it. Submit stores the transaction under its Id, builds a message named after the transaction
 * and copies in its set fields. It then loads the message with the manager's timeout and that Id.
 * The dispatcher hands each reply to OnReply, which finds the request by that id and builds an
 * answer transaction holding the error, result text and reply fields. OnReply then raises the
 * answer to subscribers together with the request.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ecng.Collections;
using Ecng.Common;

using StockSharp.Localization;
using StockSharp.Plaza;
using StockSharp.Plaza.Native.ClientGate;

/// <summary>
/// Sends transactions as business messages of the COM gateway and matches each reply back to its
/// request by transaction id; the COM counterpart of <see cref="PlazaTransactionSession"/>.
/// </summary>
internal sealed class TransactionAdapter : Disposable, ITransactionFeed
{
	private readonly IConnectionSettings _settings;
	private readonly TransactionManager _manager;
	private readonly IStorageProvider _factory;
	private readonly MessageDispatcher _dispatcher;
	private readonly SynchronizedDictionary<long, Transaction> _transactions = new SynchronizedDictionary<long, Transaction>();
	private Action<Transaction, Transaction> _newTransaction;

	public TransactionAdapter(IConnectionSettings settings, TransactionManager manager)
	{
		_settings = settings;
		_manager = manager;
		// The storage provider matches the bitness of the running process.
		_factory = Environment.Is64BitProcess ? new MessageFactoryWrapper64() : new MessageFactoryWrapper();
		_factory.StoreValue(StringDecoder.DecodeString(-1919195790), string.Empty);
		_dispatcher = new MessageDispatcher(OnReply);
	}

	/// <summary>
	/// The values of a transaction that are set, by property name.
	/// </summary>
	public static IDictionary<string, object> GetFields(Transaction transaction)
	{
		// Reads every property with a public setter and keeps only those whose value is not null,
		// boxed int 0 or boxed long 0. A decimal or double zero is kept, because Equals on a boxed
		// number also compares its type.
		return typeof(Transaction).GetProperties()
			.Where(p => p.SetMethod != null && p.SetMethod.IsPublic)
			.Select(p => Tuple.Create(p.Name, p.GetValue(transaction)))
			.Where(p => p.Item2 != null && !p.Item2.Equals(0) && !p.Item2.Equals(0L))
			.ToDictionary(p => p.Item1, p => p.Item2);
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
		// The Id is the key a reply is matched by, so it must differ for every submitted
		// transaction.
		_transactions.Add(transaction.Id, transaction);

		var message = _factory.CreateMessage(transaction.Name);

		foreach (var pair in GetFields(transaction))
			message.SetProperty(pair.Key, pair.Value);

		// The timeout goes in whole milliseconds, and the Id passed last is the value OnReply
		// looks the request up by.
		message.Load(_settings.GetConnection(), (long)_manager.TransactionTimeOut.TotalMilliseconds, _dispatcher, transaction.Id);
	}

	/// <summary>
	/// A gateway error code or a non-zero Result is an error; otherwise the fields of the request
	/// kind are read, as <see cref="PlazaTransactionSession"/> does.
	/// </summary>
	private void OnReply(IDataStore reply, uint errorCode, long userId)
	{
		// A reply whose user id was never submitted here is dropped without notifying anyone.
		var request = _transactions.TryGetValue(userId);

		if (request == null)
			return;

		var answer = new Transaction();

		if (errorCode != 0 || reply == null)
		{
			answer.SetErrorInfo(new PlazaException((int)errorCode, LocalizedStrings.Str2769));
		}
		else
		{
			var result = (int)reply.GetProperty("Result");
			var text = (string)reply.GetProperty("ErrMessage");

			answer.SetErrorInfo(result == 0 ? null : new PlazaException(result, text));
			// The result text is set whatever Result is, so a failed answer carries both the code
			// and the message.
			answer.SetResultText(text);

			if (result == 0)
			{
				switch (request.Name)
				{
					case "RegisterOrderSync":
					case "RegisterOptionOrderSync":
						answer.OrderId = (long)reply.GetProperty("replID");
						break;
					case "DeleteOrderSync":
					case "DeleteOptionOrderSync":
						answer.Volume = (int)reply.GetProperty("amount");
						break;
					case "DeleteOrderGroupSync":
					case "DeleteOptionOrderGroupSync":
						answer.SetOrderCount((int)reply.GetProperty("num_canceled"));
						break;
					case "ReplaceOrderSync":
					case "ReplaceOptionOrderSync":
						answer.FirstOrderId = (long)reply.GetProperty("buy_order_id");
						var second = (long)reply.GetProperty("sell_order_id");
						// Only a non-zero sell_order_id is copied, so SecondOrderId stays unset
						// when the reply gives 0.
						if (second != 0)
							answer.SecondOrderId = second;
						break;
				}
			}
		}

		_newTransaction.SafeInvoke(request, answer);
	}
}
