// Stand-in for the maker's Ecng.Interop library: raw bits to a stream.
namespace Ecng.Interop
{
	using System.Collections;
	using System.IO;

	/// <summary>
	/// Binary helpers.
	/// </summary>
	public static class BinaryHelper
	{
		/// <summary>Writes the bits, lowest first in each byte, padded to a whole byte.</summary>
		public static void WriteRaw(Stream stream, BitArray bits)
		{
			var bytes = new byte[(bits.Length + 7) / 8];
			bits.CopyTo(bytes, 0);
			stream.Write(bytes, 0, bytes.Length);
		}
	}
}
