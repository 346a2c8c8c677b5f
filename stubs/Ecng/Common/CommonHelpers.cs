// Stand-in for the maker's Ecng.Common library: lock object, quadruple, time zones, bit and number helpers.
namespace Ecng.Common
{
	using System;
	using System.IO;

	/// <summary>
	/// A lock object.
	/// </summary>
	public class SyncObject
	{
	}

	/// <summary>
	/// Four values that can be changed.
	/// </summary>
	public class RefQuadruple<TFirst, TSecond, TThird, TFourth>
	{
		/// <summary>Initializes a new instance of the <see cref="RefQuadruple{TFirst, TSecond, TThird, TFourth}"/>.</summary>
		public RefQuadruple(TFirst first, TSecond second, TThird third, TFourth fourth)
		{
			First = first;
			Second = second;
			Third = third;
			Fourth = fourth;
		}

		/// <summary>The first value.</summary>
		public TFirst First { get; set; }

		/// <summary>The second value.</summary>
		public TSecond Second { get; set; }

		/// <summary>The third value.</summary>
		public TThird Third { get; set; }

		/// <summary>The fourth value.</summary>
		public TFourth Fourth { get; set; }
	}

	/// <summary>
	/// Time helpers.
	/// </summary>
	public static partial class TimeHelper
	{
		/// <summary>The Moscow time zone.</summary>
		public static TimeZoneInfo Moscow { get; } = FindZone("Europe/Moscow", "Russian Standard Time");

		private static TimeZoneInfo FindZone(string id, string windowsId)
		{
			try
			{
				return TimeZoneInfo.FindSystemTimeZoneById(id);
			}
			catch (TimeZoneNotFoundException)
			{
				return TimeZoneInfo.FindSystemTimeZoneById(windowsId);
			}
		}

		/// <summary>The same moment in the zone.</summary>
		public static DateTimeOffset Convert(this DateTimeOffset time, TimeZoneInfo zone)
		{
			return TimeZoneInfo.ConvertTime(time, zone);
		}

		/// <summary>The clock time of the moment in the zone.</summary>
		public static DateTime ToLocalTime(this DateTimeOffset time, TimeZoneInfo zone)
		{
			return TimeZoneInfo.ConvertTime(time, zone).DateTime;
		}
	}

	/// <summary>
	/// Number and file helpers.
	/// </summary>
	public static class NumberHelper
	{
		/// <summary>Whether all the bits are set.</summary>
		public static bool HasBits(this int value, int bits) => (value & bits) == bits;

		/// <summary>The value without trailing zeros after the point.</summary>
		public static decimal RemoveTrailingZeros(this decimal value) => value / 1.0000000000000000000000000000m;

		/// <summary>Writes the bytes to the file.</summary>
		public static void Save(this byte[] data, string fileName) => File.WriteAllBytes(fileName, data);
	}
}
