/*
 * Explicitly laid-out structs that map fixed byte offsets of blocks in native memory, plus a flags
 * enum of connection and router states. Each field sits at the offset given in its attribute, and
 * bytes between declared fields are left unmapped. Several structs end with a PackedTimestamp,
 * which is also used inside UnionValue. The fixed byte buffers and the typed NativeBuffer pointer
 * require the unsafe structs.
 */
using System;
using System.Runtime.InteropServices;
using Ecng.Common;
using StockSharp.Messages;

/// <summary>
/// Only offsets 24 through 51 are mapped; the first 24 bytes are skipped when read through this
/// struct.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
internal struct NativeHeader
{
	[FieldOffset(24)]
	public long identifier;

	[FieldOffset(32)]
	public uint flags;

	[FieldOffset(40)]
	public IntPtr handle;

	[FieldOffset(48)]
	public uint count;
}

/// <summary>
/// Size is forced to 80 bytes; offsets step by 8 between pointer-sized fields, and the 8-byte gap
/// at 56 is unmapped.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 80)]
internal struct NativeBuffer
{
	[FieldOffset(0)]
	public IntPtr bufferPointer;

	[FieldOffset(8)]
	public uint length;

	[FieldOffset(16)]
	public IntPtr nextPointer;

	[FieldOffset(24)]
	public IntPtr previousPointer;

	[FieldOffset(32)]
	public IntPtr dataPointer;

	[FieldOffset(40)]
	public ulong sequence;

	[FieldOffset(48)]
	public ulong checksum;

	[FieldOffset(64)]
	public uint status;

	[FieldOffset(72)]
	public IntPtr reserved;
}

/// <summary>
/// The 5-byte block ends at 5, so bytes 5 to 7 are padding before the long at 8.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
internal unsafe struct UnionValue
{
	[FieldOffset(0)]
	public fixed byte block[5];

	[FieldOffset(8)]
	public long longValue;

	[FieldOffset(16)]
	public PackedTimestamp tail;
}

[StructLayout(LayoutKind.Explicit, Size = 80)]
internal unsafe struct NativeRecord2
{
	[FieldOffset(0)]
	public IntPtr headPointer;

	[FieldOffset(8)]
	public ulong sequenceA;

	[FieldOffset(16)]
	public ulong sequenceB;

	/// <summary>
	/// A typed pointer, so it can be dereferenced as a NativeBuffer directly in unsafe code.
	/// </summary>
	[FieldOffset(24)]
	public NativeBuffer* linkPointer;

	[FieldOffset(32)]
	public uint sizeValue;

	[FieldOffset(40)]
	public IntPtr pointerA;

	[FieldOffset(48)]
	public IntPtr pointerB;

	[FieldOffset(56)]
	public IntPtr pointerC;

	[FieldOffset(64)]
	public uint countValue;

	[FieldOffset(72)]
	public IntPtr pointerD;
}

/// <summary>
/// Gaps follow from the array lengths: extra ends at 89, so fieldF sits at 92, and the trailing
/// PackedTimestamp at 148 ends the layout at 158.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
internal unsafe struct MarketDataLayout
{
	[FieldOffset(0)]
	public fixed byte header[5];

	[FieldOffset(8)]
	public int fieldA;

	[FieldOffset(12)]
	public int fieldB;

	[FieldOffset(16)]
	public fixed byte marker[4];

	[FieldOffset(20)]
	public int fieldC;

	[FieldOffset(24)]
	public int fieldD;

	[FieldOffset(28)]
	public int fieldE;

	[FieldOffset(32)]
	public fixed byte body[18];

	[FieldOffset(50)]
	public fixed byte footer[18];

	[FieldOffset(68)]
	public fixed byte extra[21];

	[FieldOffset(92)]
	public int fieldF;

	[FieldOffset(96)]
	public fixed byte reserve[21];

	[FieldOffset(120)]
	public int fieldG;

	[FieldOffset(124)]
	public int fieldH;

	[FieldOffset(128)]
	public fixed byte trailer[9];

	[FieldOffset(140)]
	public int fieldI;

	[FieldOffset(144)]
	public int fieldJ;

	[FieldOffset(148)]
	public PackedTimestamp tail;
}

[StructLayout(LayoutKind.Explicit)]
internal unsafe struct OrderLayout
{
	[FieldOffset(0)]
	public fixed byte header[5];

	[FieldOffset(8)]
	public int fieldA;

	/// <summary>
	/// With explicit layout this long sits at 12, not on an 8-byte boundary.
	/// </summary>
	[FieldOffset(12)]
	public long longFieldA;

	[FieldOffset(20)]
	public int fieldB;

	[FieldOffset(24)]
	public fixed byte body[18];

	[FieldOffset(44)]
	public int fieldC;

	[FieldOffset(48)]
	public long longFieldB;

	[FieldOffset(56)]
	public int fieldD;

	[FieldOffset(60)]
	public fixed byte footer[18];

	[FieldOffset(80)]
	public int fieldE;

	[FieldOffset(84)]
	public PackedTimestamp tail;
}

/// <summary>
/// The five bytes follow the first short, so bytes 2 to 6 are filled, and the last short is aligned
/// to offset 8, giving exactly the declared 10 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, Size = 10)]
internal struct PackedTimestamp
{
	public short firstValue;
	public byte secondValue;
	public byte thirdValue;
	public byte fourthValue;
	public byte fifthValue;
	public byte sixthValue;
	public short seventhValue;
}

[StructLayout(LayoutKind.Explicit)]
internal unsafe struct ExchangeRecord
{
	[FieldOffset(0)]
	public fixed byte part[5];

	[FieldOffset(8)]
	public int recordCount;
}

/// <summary>
/// Bits 1 to 8 and bits from 65536 upward are disjoint, so a value can combine a connection state
/// with a router state.
/// </summary>
[Flags]
internal enum ConnectionState
{
	Disconnected = 1,
	Connected = 2,
	Invalid = 4,
	Busy = 8,
	RouterDisconnected = 65536,
	RouterReconnecting = 131072,
	RouterConnected = 262144,
	RouterLoginFailed = 524288,
	RouterNoConnect = 1048576,
}

[StructLayout(LayoutKind.Explicit)]
internal struct SharedMemoryBlock
{
	[FieldOffset(12)]
	public long timestamp;

	[FieldOffset(16)]
	public uint flags;

	[FieldOffset(20)]
	public IntPtr pointer;

	[FieldOffset(24)]
	public uint size;
}
