namespace StockSharp.Plaza
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;

	using Ecng.Common;

	using StockSharp.Messages;

	/// <summary>
	/// The base of the managers that run connection threads to the router.
	/// </summary>
	public abstract class PlazaBaseManager : Disposable
	{
		private sealed class Worker
		{
			public Thread Thread;
			public GroupKind Kind;
			public volatile bool IsStopping;
			public bool IsActive;
		}

		private readonly Action<Message> _newMessage;
		private readonly List<Worker> _workers = new List<Worker>();
		private bool _isStarted;
		private bool _isConnectReported;
		private bool _isConnectFailed;

		internal PlazaBaseManager(PlazaConnectionContext connections, Action<Message> newMessage)
		{
			Connections = connections ?? throw new ArgumentNullException(nameof(connections));
			_newMessage = newMessage ?? throw new ArgumentNullException(nameof(newMessage));
		}

		internal PlazaConnectionContext Connections { get; private set; }

		/// <summary>
		/// Passes an error to the adapter.
		/// </summary>
		/// <param name="error">Error.</param>
		protected void OnException(Exception error)
		{
			Connections.RaiseError(error);
		}

		/// <summary>
		/// Throws when the threads were started and not stopped.
		/// </summary>
		protected void CheckNotStarted()
		{
			lock (_workers)
			{
				if (_isStarted)
					throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// Whether connection threads run.
		/// </summary>
		/// <returns>Check result.</returns>
		public bool IsConnected()
		{
			lock (_workers)
				return _workers.Count > 0;
		}

		/// <summary>
		/// Stops the connection threads and waits for them (but for the calling one).
		/// </summary>
		public void Disconnect()
		{
			Worker[] workers;

			lock (_workers)
			{
				workers = _workers.ToArray();
				_workers.Clear();
			}

			foreach (var worker in workers)
				worker.IsStopping = true;

			foreach (var worker in workers)
			{
				if (worker.Thread != Thread.CurrentThread)
					worker.Thread.Join();
			}
		}

		internal virtual void ResetRevisionState()
		{
			Disconnect();

			lock (_workers)
				_isStarted = false;
		}

		internal void CreateThread(GroupKind kind, string name, int cpu, Action<IConnectionSettings, ITransactionConnector> open, Action<IConnectionSettings, Action<Exception>> process, Action<IConnectionSettings> close)
		{
			CheckDisposed();

			var worker = new Worker { Kind = kind };
			worker.Thread = new Thread(() => Run(worker, open, process, close)) { Name = name, IsBackground = true };

			lock (_workers)
			{
				if (!_isStarted)
				{
					_isStarted = true;
					_isConnectReported = _isConnectFailed = false;
				}

				// Started under the lock, so that Disconnect only meets started threads.
				_workers.Add(worker);
				worker.Thread.Start();
			}
		}

		internal void CreatePipe(GroupKind kind, string name, int cpu, Action<IConnectionSettings, ITransactionConnector> open, Action<IConnectionSettings, Action<Exception>> process, Action<IConnectionSettings> close)
		{
			CreateThread(kind, name, cpu, open, process, close);
		}

		/// <summary>
		/// Connects (the session's Close), polls until the connection is active, opens, then
		/// processes until stopped; closes and disconnects (the session's Open) at the end. Each poll
		/// waits first, so the threads of one start are all created before any reports.
		/// </summary>
		private void Run(Worker worker, Action<IConnectionSettings, ITransactionConnector> open, Action<IConnectionSettings, Action<Exception>> process, Action<IConnectionSettings> close)
		{
			IConnectionSettings settings = null;
			var isOpened = false;

			try
			{
				settings = Connections.Connect(out var connector);
				var connection = settings.GetConnection();
				var poll = (uint)Connections.PollTimeOut.TotalMilliseconds;

				connection.Close();

				while (!worker.IsStopping)
				{
					connection.ReconnectWithDelay(poll);

					var state = connection.GetState();

					if (state == ConnectionState2.Error)
						throw new InvalidOperationException(state.ToString());

					if (state == ConnectionState2.Active)
						break;
				}

				if (!worker.IsStopping)
				{
					open(settings, connector);
					isOpened = true;
					OnActive(worker);
				}

				while (!worker.IsStopping)
				{
					process(settings, OnException);
					connection.ReconnectWithDelay(poll);
				}
			}
			catch (Exception ex)
			{
				if (!OnFailed(worker, ex))
					OnException(ex);
			}

			try
			{
				if (isOpened)
					close(settings);

				var connection = settings?.GetConnection();

				if (connection != null)
				{
					if (connection.GetState() != ConnectionState2.Closed)
						connection.Open();

					connection.Dispose();
				}
			}
			catch (Exception ex)
			{
				OnException(ex);
			}

			OnStopped(worker);
		}

		private void OnActive(Worker worker)
		{
			lock (_workers)
			{
				worker.IsActive = true;

				if (worker.Kind != GroupKind.Stream || _isConnectReported || _isConnectFailed)
					return;

				if (!_workers.Where(w => w.Kind == GroupKind.Stream).All(w => w.IsActive))
					return;

				_isConnectReported = true;
			}

			_newMessage(new ConnectMessage());
		}

		/// <summary>
		/// A stream thread that fails before the connect was reported fails the connect.
		/// </summary>
		private bool OnFailed(Worker worker, Exception error)
		{
			lock (_workers)
			{
				if (worker.Kind != GroupKind.Stream || _isConnectReported || _isConnectFailed)
					return false;

				_isConnectFailed = true;
			}

			_newMessage(new ConnectMessage { Error = error });
			return true;
		}

		private void OnStopped(Worker worker)
		{
			lock (_workers)
			{
				_workers.Remove(worker);

				if (worker.Kind != GroupKind.Stream || !_isConnectReported || _workers.Any(w => w.Kind == GroupKind.Stream))
					return;

				_isConnectReported = false;
			}

			_newMessage(new DisconnectMessage());
		}

		/// <inheritdoc />
		protected override void DisposeManaged()
		{
			Disconnect();
			base.DisposeManaged();
		}
	}
}
