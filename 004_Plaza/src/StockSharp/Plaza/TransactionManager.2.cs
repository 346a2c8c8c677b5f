/*
 * Sends Plaza transactions and reports their lifecycle. SendTransaction raises ProcessRequest,
 * registers the transaction by id, then either queues it for worker sessions or pushes it straight
 * to the first session. StartSessions launches ThreadCount connection workers, and each drains the
 * shared queue in ProcessPlazaMessage. A send is either synchronous, with the answer handled on
 * the sending thread, or asynchronous, where the dispatcher calls back with the transaction id and
 * the request is looked up in the registry. Answers are turned into error info and raised as
 * ProcessResponse, while transport failures of async sends raise TransactionFailed instead.
 */
namespace StockSharp.Plaza
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Ecng.Collections;
	using Ecng.Common;

	using StockSharp.Algo;
	using StockSharp.Plaza.Wrappers;

	using Wintellect.PowerCollections;

	/// <summary>
	/// The mechanism to subscribe for transaction lifecycle events.
	/// </summary>
	public class TransactionManager
	{
		/// <summary>
		/// One dispatcher serves every asynchronous send; its replies all arrive in
		/// OnMessageDispatcherAsyncSendEvent.
		/// </summary>
		private readonly MessageDispatcher _dispatcher;
		private readonly PlazaSession _connection;
		private int _threadCount;
		/// <summary>
		/// A multi-dictionary, so registering a transaction whose id is already present adds
		/// another entry instead of replacing the first.
		/// </summary>
		private readonly SynchronizedMultiDictionary<long, Transaction> _transactions = new SynchronizedMultiDictionary<long, Transaction>();
		/// <summary>
		/// Filled only when UseTransactionsQueue is on; drained by whichever worker session
		/// dequeues first.
		/// </summary>
		private readonly SynchronizedQueue<Transaction> _transactionsQueue = new SynchronizedQueue<Transaction>();
		/// <summary>
		/// Its SyncRoot is the lock that StartSessions and DisposeSessions hold while they change
		/// the session list.
		/// </summary>
		private readonly SynchronizedList<ConnectionWorker> _sessions = new SynchronizedList<ConnectionWorker>();
		private Action<Transaction> _processRequest;
		private Action<Transaction> _processResponse;
		private Action<Transaction, uint> _transactionFailed;
		private bool _isAsync;
		private TransactionFactory _factory;
		private TimeSpan _transactionTimeOut;
		private bool _useTransactionsQueue = true;

		internal TransactionManager(PlazaSession connection, TransactionIdGenerator idGenerator)
		{
			if (connection == null)
				throw new ArgumentNullException(nameof(connection));

			_connection = connection;

			Factory = new TransactionFactory(connection, idGenerator);
			TransactionTimeOut = TimeSpan.FromSeconds(5);

			// Created before the first send, so an async reply always has a dispatcher to arrive
			// through.
			_dispatcher = new MessageDispatcher(OnMessageDispatcherAsyncSendEvent);
			
			IsAsync = true;

			// Set while no session exists yet, so the setter's running-session guard cannot throw
			// here.
			ThreadCount = 1;
		}

		/// <summary>
		/// Asynchronous mode. By default <see cref="TransactionManager"/> is asynchronous.
		/// </summary>
		public bool IsAsync
		{
			get { return _isAsync; }
			set { _isAsync = value; }
		}

		/// <summary>
		/// Transaction factory.
		/// </summary>
		public TransactionFactory Factory
		{
			get { return _factory; }
			private set { _factory = value; }
		}

		/// <summary>
		/// Timeout of waiting for response.
		/// </summary>
		public TimeSpan TransactionTimeOut
		{
			get { return _transactionTimeOut; }
			set { _transactionTimeOut = value; }
		}

		/// <summary>
		/// The number of sessions sending transactions. Default equals one.
		/// </summary>
		public int ThreadCount
		{
			get { return _threadCount; }
			set
			{
				// Must be at least 1 and can only change while no sessions are listed; e.g.
				// setting 3 while two workers are running throws.
				if (value < 1)
					throw new ArgumentOutOfRangeException(nameof(value), value, LocalizedStrings.Str906);

				if (_sessions.Count > 0)
					throw new InvalidOperationException(LocalizedStrings.Str907);

				if (value == ThreadCount)
					return;

				_threadCount = value;
			}
		}

		/// <summary>
		/// The event notifying about transaction request.
		/// </summary>
		public event Action<Transaction> ProcessRequest
		{
			add { _processRequest += value; }
			remove { _processRequest -= value; }
		}

		/// <summary>
		/// The event notifying about request answers.
		/// </summary>
		public event Action<Transaction> ProcessResponse
		{
			add { _processResponse += value; }
			remove { _processResponse -= value; }
		}

		/// <summary>
		/// The event notifying about transaction exception.
		/// </summary>
		public event Action<Transaction, uint> TransactionFailed
		{
			add { _transactionFailed += value; }
			remove { _transactionFailed -= value; }
		}

		/// <summary>
		/// By default, true is the value.
		/// </summary>
		public bool UseTransactionsQueue
		{
			get { return _useTransactionsQueue; }
			set { _useTransactionsQueue = value; }
		}

		/// <summary>
		/// Sends the transaction.
		/// </summary>
		/// <param name="transaction">Transaction.</param>
		public void SendTransaction(Transaction transaction)
		{
			if (transaction == null)
				throw new ArgumentNullException(nameof(transaction));

			// Raised before registration and sending, so subscribers see the request before any
			// answer for it can arrive.
			_processRequest.SafeInvoke(transaction);

			// Registration precedes the send so the async reply lookup by id can find the request.
			RegisterTransactionId(transaction);

			// With the queue the transaction waits for a worker; without it only the first session
			// is used, and it throws if StartSessions has not filled the list.
			if (UseTransactionsQueue)
				_transactionsQueue.Enqueue(transaction);
			else
			{
				var session = _sessions.SyncGet(c => c.FirstOrDefault());

				if(session == null)
					throw new InvalidOperationException(LocalizedStrings.SessionsNotInit);

				PushTransactionToSession(session, transaction);
			}
		}

		private void PushTransactionToSession(ConnectionWorker session, Transaction transaction)
		{
			if (session == null)
				throw new ArgumentNullException(nameof(session));

			if (transaction == null)
				throw new ArgumentNullException(nameof(transaction));

			// Default 5 s becomes 5000 ms; fractional milliseconds are truncated by the cast.
			var timeout = (uint)TransactionTimeOut.TotalMilliseconds;
			var message = transaction.GetRawTransaction();

			// Async returns at once and the answer comes through _dispatcher keyed by
			// transaction.Id; sync blocks and handles the answer on this thread.
			if (IsAsync)
				message.SendAsync(session.Session(), timeout, _dispatcher, transaction.Id);
			else
				HandleAnswer(transaction, message.Send(session.Session(), timeout));
		}

		internal void StartSessions()
		{
			lock (_sessions.SyncRoot)
			{
				if (_sessions.Count > 0)
				{
					// A restart is allowed only when every old session reports exactly
					// Disconnected; any other state, including combined flags, throws before the
					// list is cleared.
					if (_sessions.Any(s => s.Session().GetState() != ConnectionStates.Disconnected))
						throw new InvalidOperationException(LocalizedStrings.Str912);

					_sessions.Clear();
				}

				var sessions = new List<ConnectionWorker>();

				// Workers are named "Transaction 1" to "Transaction N"; only ProcessPlazaMessage
				// does work, the other two callbacks are empty.
				for (var i = 0; i < ThreadCount; i++)
					sessions.Add(_connection.StartWorker("Transaction " + (i + 1), s => { }, ProcessPlazaMessage, s => { }));

				foreach (var session in sessions)
				{
					session.Start();
					_sessions.Add(session);
				}
			}
		}

		/// <summary>
		/// Each worker is asked to stop and is removed from the list only in its stop callback, so
		/// the list empties only as those callbacks run.
		/// </summary>
		internal void DisposeSessions()
		{
			lock (_sessions.SyncRoot)
				_sessions.ForEach(session => session.RequestStop(() => _sessions.Remove(session)));
		}

		/// <summary>
		/// Returns all transactions by ID.
		/// </summary>
		/// <param name="transactionId">Transaction ID.</param>
		/// <returns>Transactions.</returns>
		public IEnumerable<Transaction> GetTransactions(long transactionId)
		{
			return _transactions.TryGetValue(transactionId);
		}

		private void RegisterTransactionId(Transaction transaction)
		{
			if (transaction == null)
				throw new ArgumentNullException(nameof(transaction));

			_transactions.Add(transaction.Id, transaction);
		}

		private void HandleAnswer(Transaction transaction, IGatewayMessage answer)
		{
			// The answer is wrapped together with its request and registered as well, so
			// GetTransactions also yields answers.
			var t = new Transaction(transaction, answer);

			RegisterTransactionId(t);

			var category = t.GetCategory();

			PlazaException error;
			// An answer with reply code 0 sets null error info; a nonzero code gives an error with
			// that code and the message, and any other category gives an error with the error
			// code. ProcessResponse is raised in all three cases.
			if (category == MsgCategory.MessageCategoryAnswer)
			{
				var replyCode = t.GetReplyCode();
				error = replyCode == 0 ? null : new PlazaException(replyCode, t.GetMessage());
			}
			else
				error = new PlazaException(t.GetErrorCode(), LocalizedStrings.Str913);

			t.SetErrorInfo(error);
			_processResponse.SafeInvoke(t);
		}

		private void OnMessageDispatcherAsyncSendEvent(IGatewayMessage message, uint errorCode, long transactionId)
		{
			// First throws if the id has no entry. The request is registered before any answer, so it comes first.
			var transaction = GetTransactions(transactionId).First();

			// A nonzero transport error code raises TransactionFailed and skips HandleAnswer, so
			// ProcessResponse is not raised for that send.
			if (errorCode != 0)
				_transactionFailed.SafeInvoke(transaction, errorCode);
			else
				HandleAnswer(transaction, message);
		}

		void ProcessPlazaMessage(ConnectionWorker session, Action<Exception> onError)
		{
			// Sends until the queue is empty, then returns; in async mode it does not wait for
			// answers, and with several workers each queued transaction is taken by one of them.
			while (true)
			{
				var transaction = _transactionsQueue.TryDequeue();

				if (transaction == null)
					return;

				PushTransactionToSession(session, transaction);
			}
		}
	}
}
