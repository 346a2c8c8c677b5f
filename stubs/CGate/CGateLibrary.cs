// Stand-in for the Plaza II CGate native library (cg_env_*, cg_conn_*, cg_lsn_*, cg_pub_*): the called functions, in process.
// Its router is closed until the router stand-in serves it: a connection never opens and reports an error.
namespace CGateLib
{
	using System;
	using System.Collections.Concurrent;
	using System.Threading;

	/// <summary>The CGate functions: 0 is success, anything else an error code.</summary>
	public static class CGateLibrary
	{
		/// <summary>Internal error.</summary>
		public const uint Internal = 131072;

		/// <summary>Invalid argument.</summary>
		public const uint InvalidArgument = 131073;

		/// <summary>Time-out.</summary>
		public const uint TimeOut = 131075;

		/// <summary>Incorrect state.</summary>
		public const uint IncorrectState = 131077;

		/// <summary>States of connections, listeners and publishers.</summary>
		public const uint Closed = 0, Error = 1, Opening = 2, Active = 3;

		private sealed class Handle
		{
			public uint State;
		}

		private static readonly ConcurrentDictionary<IntPtr, Handle> _handles = new();
		private static long _lastHandle;
		private static bool _envOpened;

		public static uint EnvOpen(string settings)
		{
			if (_envOpened)
				return IncorrectState;

			_envOpened = true;
			return 0;
		}

		public static uint EnvClose()
		{
			if (!_envOpened)
				return IncorrectState;

			_envOpened = false;
			return 0;
		}

		private static uint New(ref IntPtr handle)
		{
			if (!_envOpened)
				return IncorrectState;

			handle = new IntPtr(Interlocked.Increment(ref _lastHandle));
			_handles[handle] = new Handle();
			return 0;
		}

		private static uint Destroy(IntPtr handle) => _handles.TryRemove(handle, out _) ? 0 : InvalidArgument;

		private static uint GetState(IntPtr handle, ref uint state)
		{
			if (!_handles.TryGetValue(handle, out var h))
				return InvalidArgument;

			state = h.State;
			return 0;
		}

		private static uint Close(IntPtr handle)
		{
			if (!_handles.TryGetValue(handle, out var h))
				return InvalidArgument;

			h.State = Closed;
			return 0;
		}

		public static uint ConnNew(string settings, ref IntPtr conn) => New(ref conn);

		public static uint ConnDestroy(IntPtr conn) => Destroy(conn);

		/// <summary>No router answers: the connection goes to the error state.</summary>
		public static uint ConnOpen(IntPtr conn, string settings)
		{
			if (!_handles.TryGetValue(conn, out var h))
				return InvalidArgument;

			h.State = Error;
			return Internal;
		}

		public static uint ConnClose(IntPtr conn) => Close(conn);

		public static uint ConnGetState(IntPtr conn, ref uint state) => GetState(conn, ref state);

		public static uint ConnProcess(IntPtr conn, uint timeout, IntPtr reserved)
		{
			if (!_handles.TryGetValue(conn, out var h))
				return InvalidArgument;

			if (h.State != Active)
				return IncorrectState;

			Thread.Sleep((int)Math.Min(timeout, 100));
			return TimeOut;
		}

		public static uint ListenerNew(IntPtr conn, string settings, IntPtr callback, IntPtr data, ref IntPtr listener)
			=> _handles.ContainsKey(conn) ? New(ref listener) : InvalidArgument;

		public static uint ListenerDestroy(IntPtr listener) => Destroy(listener);

		public static uint ListenerOpen(IntPtr listener, string settings) => _handles.ContainsKey(listener) ? IncorrectState : InvalidArgument;

		public static uint ListenerClose(IntPtr listener) => Close(listener);

		public static uint ListenerGetState(IntPtr listener, ref uint state) => GetState(listener, ref state);

		public static uint ListenerGetScheme(IntPtr listener, ref IntPtr scheme)
		{
			scheme = IntPtr.Zero;
			return _handles.ContainsKey(listener) ? IncorrectState : InvalidArgument;
		}

		public static uint PublisherNew(IntPtr conn, string settings, ref IntPtr publisher)
			=> _handles.ContainsKey(conn) ? New(ref publisher) : InvalidArgument;

		public static uint PublisherDestroy(IntPtr publisher) => Destroy(publisher);

		public static uint PublisherOpen(IntPtr publisher, string settings) => _handles.ContainsKey(publisher) ? IncorrectState : InvalidArgument;

		public static uint PublisherClose(IntPtr publisher) => Close(publisher);

		public static uint PublisherGetState(IntPtr publisher, ref uint state) => GetState(publisher, ref state);

		public static uint PublisherGetScheme(IntPtr publisher, ref IntPtr scheme)
		{
			scheme = IntPtr.Zero;
			return _handles.ContainsKey(publisher) ? IncorrectState : InvalidArgument;
		}

		public static uint PublisherPost(IntPtr publisher, string name, long userId, System.Collections.Generic.IDictionary<string, object> fields)
			=> _handles.TryGetValue(publisher, out var h) && h.State == Active ? 0 : IncorrectState;
	}
}
