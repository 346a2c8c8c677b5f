// Stand-in for the maker's Ecng.ComponentModel library: a dispatcher that runs queued actions off the caller's thread.
namespace Ecng.ComponentModel
{
	using System;
	using System.Collections.Generic;
	using System.Threading.Tasks;

	/// <summary>
	/// Runs added actions on the thread pool, in the order of adding for one token; an action's exception goes to the error handler.
	/// </summary>
	public class EventDispatcher : IDisposable
	{
		private readonly Action<Exception> _errorHandler;
		private readonly Dictionary<string, Queue<Action>> _queues = new Dictionary<string, Queue<Action>>();
		private bool _isDisposed;

		public EventDispatcher(Action<Exception> errorHandler)
		{
			_errorHandler = errorHandler ?? throw new ArgumentNullException(nameof(errorHandler));
		}

		public void Add(Action action)
		{
			Add(action, Guid.NewGuid().ToString());
		}

		public void Add(Action action, string token)
		{
			if (action == null)
				throw new ArgumentNullException(nameof(action));

			lock (_queues)
			{
				if (_isDisposed)
					return;

				// A token with a queue already has a worker draining it.
				if (_queues.TryGetValue(token, out var queue))
				{
					queue.Enqueue(action);
					return;
				}

				_queues.Add(token, queue = new Queue<Action>());
				queue.Enqueue(action);
				Task.Run(() => Drain(token, queue));
			}
		}

		private void Drain(string token, Queue<Action> queue)
		{
			while (true)
			{
				Action action;

				lock (_queues)
				{
					if (queue.Count == 0)
					{
						_queues.Remove(token);
						return;
					}

					action = queue.Dequeue();
				}

				try
				{
					action();
				}
				catch (Exception ex)
				{
					_errorHandler(ex);
				}
			}
		}

		/// <summary>
		/// Takes no more actions; those already queued still run.
		/// </summary>
		public void Dispose()
		{
			lock (_queues)
				_isDisposed = true;
		}
	}
}
