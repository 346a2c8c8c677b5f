/*
 * Queues outgoing transactions and hands them to worker pipes that submit them through transaction
 * feeds, while recording every request and response by transaction Id. SendTransaction raises
 * ProcessRequest, stores the transaction and enqueues it. Each worker created by StartThreads
 * drains the shared queue into its own feed. Responses coming back from the feed are stored under
 * the request's Id and raise ProcessResponse.
 */
namespace StockSharp.Plaza
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using StockSharp.Messages;
	using StockSharp.Localization;

	using Ecng.Collections;
	using Ecng.Common;

	/// <summary>
	/// Transaction manager.
	/// </summary>
	public class TransactionManager : PlazaBaseManager
	{
		/// <summary>
		/// One worker per pipe; its three methods are passed to CreatePipe as callbacks, and feed
		/// is assigned only in Initialize, so that must run first.
		/// </summary>
		private sealed class TransactionWorker
		{
			private readonly TransactionManager manager;
			private ITransactionFeed feed;

			public TransactionWorker(TransactionManager manager)
			{
				this.manager = manager;
			}

			public void Initialize(IConnectionSettings settings, ITransactionConnector connector)
			{
				feed = connector.CreateTransactionFeed(settings, manager);
				// Release unsubscribes the same method group, so the handler passed here must stay
				// identical.
				feed.SubscribeUpdates(manager.AddTransactions);
			}

			public void ProcessPending(IConnectionSettings settings, Action<Exception> errorHandler)
			{
				// The queue is shared by all workers; each pass drains it until a null result ends
				// the pass.
				while (true)
				{
					var transaction = manager._requests.TryDequeue();

					if (transaction == null)
						return;

					feed.Submit(transaction);
				}
			}

			public void Release(IConnectionSettings settings)
			{
				feed.UnsubscribeUpdates(manager.AddTransactions);
				feed.Dispose();
			}
		}

		private readonly PlazaMessageAdapter _adapter;
		/// <summary>
		/// Holds, under one transaction Id, the request and every response received for it.
		/// </summary>
		private readonly SynchronizedMultiDictionary<long, Transaction> _transactions = new SynchronizedMultiDictionary<long, Transaction>();
		private readonly SynchronizedQueue<Transaction> _requests = new SynchronizedQueue<Transaction>();

		private int[] _threadCpus;
		private int _threadCount;

		private Action<Transaction> _processRequest;
		private Action<Transaction, Transaction> _processResponse;

		internal TransactionManager(PlazaMessageAdapter adapter, PlazaConnectionContext context, Action<Message> newOutMessage)
			: base(context, newOutMessage)
		{
			if (adapter == null)
				throw new ArgumentNullException("adapter");

			_adapter = adapter;
			Factory = new TransactionFactory(adapter.TransactionIdGenerator);
			// _threadCount starts at 0, so this assignment passes the equality check and fills
			// _threadCpus.
			ThreadCount = 1;
		}

		/// <summary>
		/// The transaction creating manager.
		/// </summary>
		public TransactionFactory Factory { get; private set; }

		/// <summary>
		/// Transactional timeout.
		/// </summary>
		public TimeSpan TransactionTimeOut
		{
			get { return _adapter.TransactionTimeOut; }
			set { _adapter.TransactionTimeOut = value; }
		}

		/// <summary>
		/// Number of request processing threads.
		/// </summary>
		public int ThreadCount
		{
			get { return _threadCount; }
			set
			{
				if (value < 1)
					throw new ArgumentOutOfRangeException("value", value, LocalizedStrings.Str2612);

				// Resetting the same count keeps the existing CPU list.
				if (value == ThreadCount)
					return;

				_threadCount = value;
				// Takes the first ThreadCount executing CPUs, so the array holds at most
				// ThreadCount entries.
				_threadCpus = CPUManager.ExecutingCPUs.Take(ThreadCount).ToArray();
			}
		}

		/// <summary>
		/// Order registration event.
		/// </summary>
		public event Action<Transaction> ProcessRequest
		{
			add { _processRequest += value; }
			remove { _processRequest -= value; }
		}

		/// <summary>
		/// Event of successful order registration.
		/// </summary>
		public event Action<Transaction, Transaction> ProcessResponse
		{
			add { _processResponse += value; }
			remove { _processResponse -= value; }
		}

		/// <summary>
		/// To send the transaction.
		/// </summary>
		/// <param name="transaction">Transaction.</param>
		public void SendTransaction(Transaction transaction)
		{
			if (transaction == null)
				throw new ArgumentNullException("transaction");

			// Handlers see the request before it is stored or queued, so no worker can submit it
			// first.
			_processRequest.SafeInvoke(transaction);
			// Recorded before enqueueing, so GetTransactions finds it even before any worker
			// submits it.
			AddTransactions(transaction);
			_requests.Enqueue(transaction);
		}

		internal void StartThreads()
		{
			CheckDisposed();

			for (var i = 0; i < ThreadCount; i++)
			{
				var worker = new TransactionWorker(this);

				// Pipe i is pinned to _threadCpus[i] and named from 1, e.g. "Transaction In #1".
				CreatePipe(default(GroupKind), "Transaction In #{0}".Put(i + 1), _threadCpus[i], worker.Initialize, worker.ProcessPending, worker.Release);
			}
		}

		/// <summary>
		/// To get transactions to the identifier.
		/// </summary>
		/// <param name="transactionId">Transaction ID.</param>
		/// <returns>The transaction that match the specified identifier.</returns>
		public IEnumerable<Transaction> GetTransactions(long transactionId)
		{
			return _transactions.TryGetValue(transactionId);
		}

		private void AddTransactions(Transaction transaction)
		{
			if (transaction == null)
				throw new ArgumentNullException("transaction");

			_transactions.Add(transaction.Id, transaction);
		}

		private void AddTransactions(Transaction request, Transaction response)
		{
			// Keyed by the request's Id, not the response's, so a response is grouped with the
			// request that produced it.
			_transactions.Add(request.Id, response);
			_processResponse.SafeInvoke(request, response);
		}
	}
}
