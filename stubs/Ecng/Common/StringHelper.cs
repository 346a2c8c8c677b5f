// Stand-in for the maker's Ecng.Common library: the string helpers the project calls.
namespace Ecng.Common
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using System.Security.Cryptography;

	/// <summary>
	/// String helpers.
	/// </summary>
	public static class StringHelper
	{
		/// <summary>
		/// Format the string with the arguments (invariant culture).
		/// </summary>
		public static string Put(this string format, params object[] args)
		{
			if (format == null)
				throw new ArgumentNullException(nameof(format));

			return args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);
		}

		/// <summary>
		/// Whether the string is null or empty.
		/// </summary>
		public static bool IsEmpty(this string str)
		{
			return string.IsNullOrEmpty(str);
		}

		/// <summary>
		/// Whether the secure string is null or empty.
		/// </summary>
		public static bool IsEmpty(this System.Security.SecureString str)
		{
			return str == null || str.Length == 0;
		}

		/// <summary>
		/// Compare two strings ignoring case.
		/// </summary>
		public static bool CompareIgnoreCase(this string first, string second)
		{
			return string.Equals(first, second, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Whether the string contains the part, ignoring case.
		/// </summary>
		public static bool ContainsIgnoreCase(this string str, string part)
		{
			return str != null && part != null && str.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
		}

		/// <summary>
		/// Split the string by the separator.
		/// </summary>
		public static string[] SplitBySep(this string str, string separator, bool removeEmptyEntries = true)
		{
			if (str == null)
				throw new ArgumentNullException(nameof(str));

			return str.Split(new[] { separator }, removeEmptyEntries ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None);
		}

		/// <summary>
		/// Join the parts with the separator.
		/// </summary>
		public static string Join(this IEnumerable<string> parts, string separator)
		{
			return string.Join(separator, parts);
		}

		/// <summary>
		/// Encode bytes as Base64 text.
		/// </summary>
		public static string Base64(this byte[] value)
		{
			return Convert.ToBase64String(value);
		}

		/// <summary>
		/// SHA-256 hash of the bytes as lower-case hex text.
		/// </summary>
		public static string Sha256(this byte[] value)
		{
			return string.Concat(SHA256.HashData(value).Select(b => b.ToString("x2")));
		}
	}
}
