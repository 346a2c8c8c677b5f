// Stand-in for the maker's Ecng.Common library: the string, number, culture and enum helpers the WPF controls call.
namespace Ecng.Common
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Linq;

	/// <summary>
	/// Target processor platforms.
	/// </summary>
	public enum Platforms
	{
		/// <summary>Any.</summary>
		AnyCPU,

		/// <summary>32-bit.</summary>
		x86,

		/// <summary>64-bit.</summary>
		x64,
	}

	/// <summary>
	/// The values of enums.
	/// </summary>
	public static class Enumerator
	{
		/// <summary>Every value of the enum.</summary>
		public static IEnumerable<T> GetValues<T>() => Enum.GetValues(typeof(T)).Cast<T>();
	}

	/// <summary>
	/// String, number and culture helpers.
	/// </summary>
	public static class WpfEraHelper
	{
		/// <summary>Whether the string is null, empty or white space.</summary>
		public static bool IsEmptyOrWhiteSpace(this string str) => string.IsNullOrWhiteSpace(str);

		/// <summary>Whether the two paths name the same place.</summary>
		public static bool ComparePaths(this string path1, string path2)
		{
			static string Full(string p) => Path.GetFullPath(p).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

			return string.Equals(Full(path1), Full(path2), OperatingSystem.IsWindows() ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
		}

		/// <summary>The parts joined with commas.</summary>
		public static string JoinComma(this IEnumerable<string> parts) => string.Join(",", parts);

		/// <summary>The parts between commas.</summary>
		public static string[] SplitByComma(this string str, bool removeEmptyEntries = false)
			=> str.Split(',', removeEmptyEntries ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None);

		/// <summary>Whether the type is a number type.</summary>
		public static bool IsNumeric(this Type type)
		{
			type = Nullable.GetUnderlyingType(type) ?? type;

			return type == typeof(byte) || type == typeof(sbyte) || type == typeof(short) || type == typeof(ushort)
				|| type == typeof(int) || type == typeof(uint) || type == typeof(long) || type == typeof(ulong)
				|| type == typeof(float) || type == typeof(double) || type == typeof(decimal);
		}

		/// <summary>Whether the time falls on today's local date.</summary>
		public static bool IsToday(this DateTimeOffset time) => time.ToLocalTime().Date == DateTime.Today;

		/// <summary>The larger value.</summary>
		public static double Max(this double value1, double value2) => Math.Max(value1, value2);

		/// <summary>The smaller value.</summary>
		public static double Min(this double value1, double value2) => Math.Min(value1, value2);

		/// <summary>The smallest whole number not below the value.</summary>
		public static double Ceiling(this double value) => Math.Ceiling(value);

		/// <summary>The largest whole number not above the value.</summary>
		public static double Floor(this double value) => Math.Floor(value);
	}
}
