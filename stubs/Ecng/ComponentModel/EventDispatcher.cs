// Stand-in for the maker's Ecng.ComponentModel library: running event handlers off the caller's thread.
namespace Ecng.ComponentModel
{
	using System;
	using System.Collections.Generic;
	using System.Threading.Tasks;

	using Ecng.Common;

	/// <summary>
	/// Runs the actions it is given on pool threads, in the order given for each token; their exceptions go to the error handler.
	/// </summary>
	public class EventDispatcher : Disposable
	{
		private readonly Action<Exception> _errorHandler;
		private readonly Dictionary<string, Task> _queues = new();

		public EventDispatcher(Action<Exception> errorHandler)
		{
			_errorHandler = errorHandler ?? throw new ArgumentNullException(nameof(errorHandler));
		}

		/// <summary>Queues the action behind the others added without a token.</summary>
		public void Add(Action action)
		{
			Add(action, string.Empty);
		}

		/// <summary>Queues the action behind the others of the token.</summary>
		public void Add(Action action, string token)
		{
			if (action == null)
				throw new ArgumentNullException(nameof(action));

			lock (_queues)
			{
				_queues.TryGetValue(token, out var last);
				_queues[token] = (last ?? Task.CompletedTask).ContinueWith(_ => Run(action));
			}
		}

		/// <summary>Runs one action; the GUI form runs it on its dispatcher.</summary>
		protected virtual void Invoke(Action action)
		{
			action();
		}

		private void Run(Action action)
		{
			if (IsDisposed)
				return;

			try
			{
				Invoke(action);
			}
			catch (Exception ex)
			{
				_errorHandler(ex);
			}
		}
	}
}
