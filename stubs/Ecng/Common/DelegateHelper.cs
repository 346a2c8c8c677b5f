// Stand-in for the maker's Ecng.Common library: delegate and thread helpers.
namespace Ecng.Common
{
	using System;
	using System.Threading;

	/// <summary>
	/// Calls of delegates that may be null.
	/// </summary>
	public static class DelegateHelper
	{
		/// <summary>Invoke the handler when it is set.</summary>
		public static void SafeInvoke(this Action handler) => handler?.Invoke();

		/// <summary>Invoke the handler when it is set.</summary>
		public static void SafeInvoke<T>(this Action<T> handler, T arg) => handler?.Invoke(arg);

		/// <summary>Invoke the handler when it is set.</summary>
		public static void SafeInvoke<T1, T2>(this Action<T1, T2> handler, T1 arg1, T2 arg2) => handler?.Invoke(arg1, arg2);

		/// <summary>Invoke the handler when it is set, with new arguments.</summary>
		public static void SafeInvoke<T>(this EventHandler<T> handler, object sender)
			where T : EventArgs, new() => handler?.Invoke(sender, new T());

		/// <summary>Invoke the handler when it is set.</summary>
		public static void SafeInvoke<T>(this EventHandler<T> handler, object sender, T args) => handler?.Invoke(sender, args);
	}

	/// <summary>
	/// Thread helpers.
	/// </summary>
	public static class ThreadingHelper
	{
		/// <summary>A background thread that runs the action (not started).</summary>
		public static Thread Thread(Action action)
		{
			if (action == null)
				throw new ArgumentNullException(nameof(action));

			return new Thread(() => action()) { IsBackground = true };
		}

		/// <summary>Start the thread.</summary>
		public static Thread Launch(this Thread thread)
		{
			thread.Start();
			return thread;
		}
	}
}
