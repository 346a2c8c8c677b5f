/*
 * Explicit byte layouts for fixed-size records, each opening with a five-byte array, with fixed
 * byte arrays at set offsets and int fields on four-byte-aligned offsets, which leaves gaps where
 * a byte array ends short.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Explicit)]
internal unsafe struct StateLayout
{
	[FieldOffset(0)]
	public fixed byte Primary[5];

	[FieldOffset(5)]
	public fixed byte Secondary[8];

	[FieldOffset(13)]
	public fixed byte Tertiary[8];

	[FieldOffset(21)]
	public fixed byte Quaternary[26];

	[FieldOffset(48)]
	public int Flags;
}

[StructLayout(LayoutKind.Explicit)]
internal unsafe struct RecordLayout2
{
	[FieldOffset(0)]
	public fixed byte Header[5];

	/// <summary>
	/// Offsets 5 to 7 are unused, so Sequence starts at 8.
	/// </summary>
	[FieldOffset(8)]
	public int Sequence;

	[FieldOffset(12)]
	public fixed byte Marker[3];

	[FieldOffset(15)]
	public fixed byte Status[3];

	[FieldOffset(18)]
	public fixed byte Payload[18];

	[FieldOffset(36)]
	public fixed byte Trailer[18];
}

[StructLayout(LayoutKind.Explicit)]
internal unsafe struct FrameLayout
{
	[FieldOffset(0)]
	public fixed byte Header[5];

	[FieldOffset(8)]
	public int Sequence;

	[FieldOffset(12)]
	public int Length;

	[FieldOffset(16)]
	public fixed byte Flags[4];

	[FieldOffset(20)]
	public fixed byte Status[26];

	/// <summary>
	/// Status ends at 45, so bytes 46 and 47 are skipped before Timestamp.
	/// </summary>
	[FieldOffset(48)]
	public int Timestamp;

	[FieldOffset(52)]
	public int Checksum;

	[FieldOffset(56)]
	public fixed byte Payload[26];

	[FieldOffset(82)]
	public PackedTimestamp Trailer;
}

[StructLayout(LayoutKind.Explicit)]
internal unsafe struct BookLayout
{
	[FieldOffset(0)]
	public fixed byte Header[5];

	[FieldOffset(8)]
	public int Sequence;

	[FieldOffset(12)]
	public fixed byte Flags[4];

	[FieldOffset(16)]
	public fixed byte Status[26];

	[FieldOffset(42)]
	public fixed byte Payload[26];

	/// <summary>
	/// Payload spans 42 to 67, which places Checksum directly after it at 68.
	/// </summary>
	[FieldOffset(68)]
	public int Checksum;

	[FieldOffset(72)]
	public int Trailer;
}

[StructLayout(LayoutKind.Explicit)]
internal unsafe struct TradeLayout
{
	[FieldOffset(0)]
	public fixed byte Header[5];

	[FieldOffset(8)]
	public int Sequence;

	[FieldOffset(12)]
	public fixed byte Flags[4];

	[FieldOffset(16)]
	public fixed byte Status[26];

	[FieldOffset(42)]
	public fixed byte Payload[18];

	/// <summary>
	/// Checksum here is an 11-byte array covering 60 to 70, not an int as in FrameLayout and
	/// BookLayout.
	/// </summary>
	[FieldOffset(60)]
	public fixed byte Checksum[11];
}
