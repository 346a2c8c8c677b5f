// Stand-in for the maker's Ecng.Common library: the disposable base the project derives from.
namespace Ecng.Common
{
	using System;

	/// <summary>
	/// A base class that disposes once.
	/// </summary>
	public abstract class Disposable : IDisposable
	{
		/// <summary>
		/// Whether <see cref="Dispose()"/> has run.
		/// </summary>
		public bool IsDisposed { get; private set; }

		/// <summary>
		/// Raised after the object is disposed.
		/// </summary>
		public event Action Disposed;

		/// <summary>
		/// Dispose the object once.
		/// </summary>
		public void Dispose()
		{
			if (IsDisposed)
				return;

			IsDisposed = true;
			DisposeManaged();
			DisposeNative();
			Disposed?.Invoke();
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Release managed resources.
		/// </summary>
		protected virtual void DisposeManaged()
		{
		}

		/// <summary>
		/// Release native resources.
		/// </summary>
		protected virtual void DisposeNative()
		{
		}

		/// <summary>
		/// Throw when the object is disposed.
		/// </summary>
		protected void CheckDisposed()
		{
			if (IsDisposed)
				throw new ObjectDisposedException(GetType().Name);
		}
	}
}
