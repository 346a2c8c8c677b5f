// Stand-in for the maker's Ecng.Collections library: bits packed least significant first, read back in that order.
namespace Ecng.Collections
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Reads bits from bytes, the lowest bit of each byte first.
	/// </summary>
	public class BitArrayReader
	{
		private readonly byte[] _data;

		/// <summary>
		/// Initializes a new instance over the bytes.
		/// </summary>
		public BitArrayReader(byte[] data)
		{
			_data = data ?? throw new ArgumentNullException(nameof(data));
		}

		/// <summary>The position in bits.</summary>
		public int Offset { get; set; }

		/// <summary>Reads one bit.</summary>
		public bool Read()
		{
			var bit = (_data[Offset / 8] >> (Offset % 8) & 1) == 1;
			Offset++;
			return bit;
		}

		/// <summary>Reads a number of the given width, lowest bit first.</summary>
		public int Read(int count)
		{
			long value = 0;

			for (var i = 0; i < count; i++)
			{
				if (Read())
					value |= 1L << i;
			}

			return (int)value;
		}
	}

	/// <summary>
	/// Bit helpers of the collections.
	/// </summary>
	public static partial class CollectionHelper
	{
		/// <summary>The lowest bits of the value, lowest first.</summary>
		public static IEnumerable<bool> ToBits(long value, int count)
		{
			var bits = new bool[count];

			for (var i = 0; i < count; i++)
				bits[i] = (value >> i & 1) == 1;

			return bits;
		}

		/// <summary>The lowest bits of the value, lowest first.</summary>
		public static IEnumerable<bool> ToBits(int value, int count)
		{
			return ToBits((long)value, count);
		}
	}
}
