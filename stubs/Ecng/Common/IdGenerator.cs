// Stand-in for the maker's Ecng.Common library: the id generators the project calls.
namespace Ecng.Common
{
	using System;
	using System.Threading;

	/// <summary>
	/// Increasing ids.
	/// </summary>
	public class IdGenerator
	{
		private long _current;

		/// <summary>
		/// The last id given.
		/// </summary>
		public long Current
		{
			get => Interlocked.Read(ref _current);
			set => Interlocked.Exchange(ref _current, value);
		}

		/// <summary>
		/// The next id.
		/// </summary>
		public long Next => Interlocked.Increment(ref _current);

		/// <summary>
		/// The next id.
		/// </summary>
		public long GetNextId() => Next;
	}

	/// <summary>
	/// Increasing ids that start at the current milliseconds.
	/// </summary>
	public class MillisecondIncrementalIdGenerator : IdGenerator
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MillisecondIncrementalIdGenerator"/>.
		/// </summary>
		public MillisecondIncrementalIdGenerator()
		{
			Current = (long)(DateTime.UtcNow - DateTime.UtcNow.Date).TotalMilliseconds;
		}
	}
}
