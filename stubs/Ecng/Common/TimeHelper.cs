// Stand-in for the maker's Ecng.Common library: the clock that can be set to a time server.
namespace Ecng.Common
{
	using System;

	/// <summary>
	/// The local clock, shifted by the offset found by <see cref="SyncMarketTime"/>.
	/// </summary>
	public static partial class TimeHelper
	{
		private static TimeSpan _offset;

		/// <summary>The current time.</summary>
		public static DateTime Now => DateTime.Now + _offset;

		/// <summary>
		/// Set the offset from a time server. These machines reach no time server, so the offset stays
		/// as it is and the call returns at once.
		/// </summary>
		public static void SyncMarketTime(int timeout)
		{
		}
	}
}
