// Stand-in for the maker's Ecng.Common library: the random, thread, math, time and type helpers the older library calls.
namespace Ecng.Common
{
	using System;
	using System.Globalization;
	using System.Threading;

	/// <summary>
	/// Random values.
	/// </summary>
	public static class RandomGen
	{
		private static readonly Random _random = new Random();

		/// <summary>A number from min to max, both included.</summary>
		public static int GetInt(int min, int max)
		{
			lock (_random)
				return _random.Next(min, max + 1);
		}

		/// <summary>A number in [0, 1).</summary>
		public static double GetDouble()
		{
			lock (_random)
				return _random.NextDouble();
		}

		public static bool GetBool()
		{
			return GetInt(0, 1) == 1;
		}

		public static T GetEnum<T>()
			where T : struct, Enum
		{
			var values = Enum.GetValues<T>();
			return values[GetInt(0, values.Length - 1)];
		}
	}

	/// <summary>
	/// Timers and threads.
	/// </summary>
	public static class ThreadHelper
	{
		/// <summary>A periodic timer; the first tick comes after one interval.</summary>
		public static Timer CreateTimer(TimeSpan interval, Action action)
		{
			return new Timer(_ => action(), null, interval, interval);
		}

		/// <summary>A started thread.</summary>
		public static Thread CreateThread(Action action, string name, bool isBackground)
		{
			var thread = new Thread(() => action()) { Name = name, IsBackground = isBackground };
			thread.Start();
			return thread;
		}

		public static void Sleep(TimeSpan timeout)
		{
			Thread.Sleep(timeout);
		}
	}

	/// <summary>
	/// Math helpers.
	/// </summary>
	public static class MathHelper
	{
		public static double Round(double value) => Math.Round(value);

		public static double Min(double a, double b) => Math.Min(a, b);

		public static double Max(double a, double b) => Math.Max(a, b);

		public static int Min(int a, int b) => Math.Min(a, b);

		public static int Max(int a, int b) => Math.Max(a, b);

		public static int Abs(this int value) => Math.Abs(value);

		public static long Abs(this long value) => Math.Abs(value);

		/// <summary>The number of decimal digits of a step, e.g. 0.05 gives 2.</summary>
		public static int GetDecimals(this double value)
		{
			var text = ((decimal)value).ToString(CultureInfo.InvariantCulture).TrimEnd('0');
			var point = text.IndexOf('.');
			return point < 0 ? 0 : text.Length - point - 1;
		}
	}

	/// <summary>
	/// A time span that formats itself with a custom format.
	/// </summary>
	public struct TimeSpanEx
	{
		private readonly TimeSpan _value;

		public TimeSpanEx(TimeSpan value)
		{
			_value = value;
		}

		public static explicit operator TimeSpanEx(TimeSpan value) => new TimeSpanEx(value);

		public string ToString(string format) => _value.ToString(format, CultureInfo.InvariantCulture);

		public override string ToString() => _value.ToString();
	}

	/// <summary>
	/// Type and value helpers.
	/// </summary>
	public static class TypeHelper
	{
		public static T CreateInstance<T>(this Type type, params object[] args) => (T)Activator.CreateInstance(type, args);

		public static bool IsNullable(this Type type) => Nullable.GetUnderlyingType(type) != null;

		public static Type GetUnderlyingType(this Type type) => Nullable.GetUnderlyingType(type);

		public static bool IsNull<T>(this T value) => value == null;

		/// <summary>Tells whether the flags hold the part.</summary>
		public static bool Contains<T>(this T flags, T part)
			where T : struct, Enum
		{
			return flags.HasFlag(part);
		}
	}

	/// <summary>
	/// File helpers.
	/// </summary>
	public static class IOHelper
	{
		/// <summary>Creates the folder of the file when missing.</summary>
		public static void CreateDirIfNotExists(string fileName)
		{
			var folder = System.IO.Path.GetDirectoryName(fileName);

			if (!folder.IsEmpty())
				System.IO.Directory.CreateDirectory(folder);
		}
	}
}
