/*
 * Exposes the functions of CGateLibrary as delegates, grouped by handle kind: the environment,
 * connections, listeners and publishers. Each accessor converts a static CGateLibrary method to a
 * delegate, so callers invoke it like the native function. Handles pass as IntPtr, and new handles
 * or values come back through ref parameters. The delegate types declared here cover the
 * signatures with ref parameters, plus Post.
 */
namespace StockSharp.Plaza.Native
{
	using System;
	using System.Collections.Generic;

	using Ecng.Common;

	using CGateLib;

	/// <summary>
	/// The functions of the CGate library. Each call returns 0 or an error code
	/// (<see cref="CGate.ErrorCode"/>).
	/// </summary>
	internal sealed class CGateApi : Disposable
	{
		/// <summary>
		/// The created handle is written through handle, and the settings are passed as one string.
		/// </summary>
		public delegate uint NewHandle(string settings, ref IntPtr handle);
		public delegate uint NewChild(IntPtr parent, string settings, ref IntPtr handle);
		/// <summary>
		/// Besides the owning connection, takes a callback pointer and a data pointer as raw IntPtr
		/// values, then writes the new listener handle through handle.
		/// </summary>
		public delegate uint NewListener(IntPtr connection, string settings, IntPtr callback, IntPtr data, ref IntPtr handle);
		/// <summary>
		/// Writes the state of the given handle through value, while the uint return stays the
		/// call's status code.
		/// </summary>
		public delegate uint GetValue(IntPtr handle, ref uint value);
		public delegate uint GetPointer(IntPtr handle, ref IntPtr value);
		public delegate uint Post(IntPtr publisher, string name, long userId, IDictionary<string, object> fields);

		/// <summary>
		/// The library file is loaded by the caller; the calls go to the in-process library.
		/// </summary>
		public CGateApi(string dllPath)
		{
		}

		public Func<string, uint> EnvOpen() => CGateLibrary.EnvOpen;
		public Func<uint> EnvClose() => CGateLibrary.EnvClose;

		public NewHandle ConnNew() => CGateLibrary.ConnNew;
		public Func<IntPtr, uint> ConnDestroy() => CGateLibrary.ConnDestroy;
		public Func<IntPtr, string, uint> ConnOpen() => CGateLibrary.ConnOpen;
		public Func<IntPtr, uint> ConnClose() => CGateLibrary.ConnClose;
		public GetValue ConnGetState() => CGateLibrary.ConnGetState;
		public Func<IntPtr, uint, IntPtr, uint> ConnProcess() => CGateLibrary.ConnProcess;

		public NewListener ListenerNew() => CGateLibrary.ListenerNew;
		public Func<IntPtr, uint> ListenerDestroy() => CGateLibrary.ListenerDestroy;
		public Func<IntPtr, string, uint> ListenerOpen() => CGateLibrary.ListenerOpen;
		public Func<IntPtr, uint> ListenerClose() => CGateLibrary.ListenerClose;
		public GetValue ListenerGetState() => CGateLibrary.ListenerGetState;
		public GetPointer ListenerGetScheme() => CGateLibrary.ListenerGetScheme;

		public NewChild PublisherNew() => CGateLibrary.PublisherNew;
		public Func<IntPtr, uint> PublisherDestroy() => CGateLibrary.PublisherDestroy;
		public Func<IntPtr, string, uint> PublisherOpen() => CGateLibrary.PublisherOpen;
		public Func<IntPtr, uint> PublisherClose() => CGateLibrary.PublisherClose;
		public GetValue PublisherGetState() => CGateLibrary.PublisherGetState;
		public GetPointer PublisherGetScheme() => CGateLibrary.PublisherGetScheme;
		public Post PublisherPost() => CGateLibrary.PublisherPost;
	}
}
