// Stand-in for the maker's Ecng.Common library: the type conversion the project calls.
namespace Ecng.Common
{
	using System;
	using System.Globalization;
	using System.IO;
	using System.Net;
	using System.Security;
	using System.Text;
	using System.Threading;

	/// <summary>
	/// Conversions between the value types the project passes around.
	/// </summary>
	public static class Converter
	{
		/// <summary>
		/// Convert a value into <typeparamref name="T"/>.
		/// </summary>
		public static T To<T>(this object value)
		{
			return (T)To(value, typeof(T));
		}

		/// <summary>
		/// Convert a value into the given type.
		/// </summary>
		public static object To(this object value, Type type)
		{
			if (type == null)
				throw new ArgumentNullException(nameof(type));

			if (value == null || value is DBNull)
			{
				if (type.IsValueType && Nullable.GetUnderlyingType(type) == null)
					throw new ArgumentNullException(nameof(value));

				return null;
			}

			if (type.IsInstanceOfType(value))
				return value;

			type = Nullable.GetUnderlyingType(type) ?? type;

			if (value is string str)
			{
				if (type == typeof(SecureString))
				{
					var secure = new SecureString();

					foreach (var c in str)
						secure.AppendChar(c);

					secure.MakeReadOnly();
					return secure;
				}

				if (type == typeof(EndPoint) || type == typeof(IPEndPoint))
				{
					if (IPEndPoint.TryParse(str, out var endPoint))
						return endPoint;

					var idx = str.LastIndexOf(':');
					return new DnsEndPoint(idx < 0 ? str : str.Substring(0, idx), idx < 0 ? 0 : int.Parse(str.Substring(idx + 1), CultureInfo.InvariantCulture));
				}

				if (type == typeof(byte[]))
					return Encoding.UTF8.GetBytes(str);

				if (type.IsEnum)
					return Enum.Parse(type, str, true);

				if (type == typeof(Guid))
					return Guid.Parse(str);

				if (type == typeof(TimeSpan))
					return TimeSpan.Parse(str, CultureInfo.InvariantCulture);

				if (type == typeof(DateTimeOffset))
					return DateTimeOffset.Parse(str, CultureInfo.InvariantCulture);

				if (type == typeof(Type))
					return Type.GetType(str, true);

				if (type == typeof(Uri))
					return new Uri(str, UriKind.RelativeOrAbsolute);
			}

			if (value is SecureString secureValue && type == typeof(string))
				return new NetworkCredential(string.Empty, secureValue).Password;

			if (value is byte[] bytes && type == typeof(string))
				return Encoding.UTF8.GetString(bytes);

			if (value is byte[] data && type == typeof(Stream))
				return new MemoryStream(data);

			if (value is MemoryStream memory && type == typeof(byte[]))
				return memory.ToArray();

			if (type == typeof(string))
				return value is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : value.ToString();

			if (type.IsEnum)
				return Enum.ToObject(type, value);

			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		/// <summary>The host of an end point.</summary>
		public static string GetHost(this EndPoint endPoint)
		{
			return endPoint switch
			{
				IPEndPoint ip => ip.Address.ToString(),
				DnsEndPoint dns => dns.Host,
				_ => throw new ArgumentOutOfRangeException(nameof(endPoint)),
			};
		}

		/// <summary>The port of an end point.</summary>
		public static int GetPort(this EndPoint endPoint)
		{
			return endPoint switch
			{
				IPEndPoint ip => ip.Port,
				DnsEndPoint dns => dns.Port,
				_ => throw new ArgumentOutOfRangeException(nameof(endPoint)),
			};
		}

		/// <summary>Runs the action with the culture as the thread's current one, then restores it.</summary>
		public static void DoInCulture(this CultureInfo culture, Action action)
		{
			if (action == null)
				throw new ArgumentNullException(nameof(action));

			var thread = Thread.CurrentThread;
			var prev = thread.CurrentCulture;
			thread.CurrentCulture = culture;

			try
			{
				action();
			}
			finally
			{
				thread.CurrentCulture = prev;
			}
		}
	}
}
