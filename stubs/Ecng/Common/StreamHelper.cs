// Stand-in for the maker's Ecng.Common library: reading values and lines from streams.
namespace Ecng.Common
{
	using System;
	using System.Collections.Generic;
	using System.IO;

	/// <summary>
	/// Stream helpers. A <see cref="bool"/> is one byte; a byte array is an Int32 length and the bytes.
	/// </summary>
	public static class StreamHelper
	{
		/// <summary>Read a value of <typeparamref name="T"/> (<see cref="bool"/> or byte array).</summary>
		public static T Read<T>(this Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException(nameof(stream));

			var reader = new BinaryReader(stream);

			if (typeof(T) == typeof(bool))
				return (T)(object)reader.ReadBoolean();

			if (typeof(T) == typeof(byte[]))
			{
				var length = reader.ReadInt32();
				var data = reader.ReadBytes(length);

				if (data.Length != length)
					throw new EndOfStreamException();

				return (T)(object)data;
			}

			throw new NotSupportedException(typeof(T).Name);
		}

		/// <summary>The lines of the stream, read as they are enumerated.</summary>
		public static IEnumerable<string> ReadLines(this Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException(nameof(stream));

			using var reader = new StreamReader(stream);

			string line;

			while ((line = reader.ReadLine()) != null)
				yield return line;
		}
	}
}
