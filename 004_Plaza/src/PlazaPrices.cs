/*
 * Defines explicit-layout structures that describe blocks of unmanaged memory byte by byte. Every
 * field sits at a fixed offset, and text-like fields are fixed byte buffers held inline in the
 * struct. Many records share one pattern: a 5-byte leading buffer, an int at offset 8, more
 * buffers, and in some cases a trailing PackedTimestamp. Headers such as PacketHeader and
 * MemoryBlock carry codes, counts and raw pointers to other records. Offsets are set by hand, so
 * changing one field moves nothing else, and each change has to match the memory being read.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Cursor starts at 12, so an 8-byte pointer ends exactly at the declared size of 20, and a 4-byte
/// pointer leaves 4 bytes unused.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 20)]
internal unsafe struct PacketHeader
{
	[FieldOffset(0)]
	public uint Id;
	[FieldOffset(4)]
	public uint Sequence;
	[FieldOffset(8)]
	public uint Length;
	[FieldOffset(12)]
	public PacketBuffer* Cursor;
}

[StructLayout(LayoutKind.Explicit, Size = 40)]
internal unsafe struct PacketBuffer
{
	[FieldOffset(0)]
	public IntPtr BufferHandle;
	[FieldOffset(4)]
	public uint Flags;
	[FieldOffset(8)]
	public uint Count;
	[FieldOffset(12)]
	public NativeRecord* Items;
	[FieldOffset(16)]
	public uint Offset;
	[FieldOffset(20)]
	public IntPtr Capacity;
	[FieldOffset(24)]
	public IntPtr StartIndex;
	[FieldOffset(28)]
	public IntPtr EndIndex;
	[FieldOffset(32)]
	public uint Mode;
	[FieldOffset(36)]
	public IntPtr Extra;
}

[StructLayout(LayoutKind.Explicit)]
internal unsafe struct TaggedValue
{
	/// <summary>
	/// Fixed buffers are not bounds-checked, so indexes into Tag must stay below 5; bytes 5 to 7
	/// are padding before the 8-byte Amount.
	/// </summary>
	[FieldOffset(0)]
	public fixed byte Tag[5];
	[FieldOffset(8)]
	public long Amount;
	[FieldOffset(16)]
	public PackedTimestamp Extension;
}

/// <summary>
/// Body covers bytes 12 to 37, and Tail follows with no gap, ending at byte 48.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
internal unsafe struct FieldBlock
{
	[FieldOffset(0)]
	public fixed byte Head[5];
	[FieldOffset(8)]
	public int Total;
	[FieldOffset(12)]
	public fixed byte Body[26];
	[FieldOffset(38)]
	public fixed byte Tail[11];
}

/// <summary>
/// Wraps a single int, so the declared size of 4 equals the field size; TickValue does the same for
/// a long with size 8.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 4)]
internal struct CounterValue
{
	[FieldOffset(0)]
	public int Counter;
}

/// <summary>
/// Payload covers bytes 12 to 29, and bytes 30 and 31 are unused before Limit at 32.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
internal unsafe struct RecordLayout
{
	[FieldOffset(0)]
	public fixed byte Prefix[5];
	[FieldOffset(8)]
	public int Count;
	[FieldOffset(12)]
	public fixed byte Payload[18];
	[FieldOffset(32)]
	public int Limit;
	[FieldOffset(36)]
	public int Extent;
}

/// <summary>
/// Note covers bytes 20 to 45, leaving 46 and 47 unused before Left at 48; Secondary covers 56 to
/// 81, so Extension starts right after it at 82.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
internal unsafe struct SessionRecord
{
	[FieldOffset(0)]
	public fixed byte Primary[5];
	[FieldOffset(8)]
	public int Size;
	[FieldOffset(12)]
	public int Capacity;
	[FieldOffset(16)]
	public fixed byte Label[4];
	[FieldOffset(20)]
	public fixed byte Note[26];
	[FieldOffset(48)]
	public int Left;
	[FieldOffset(52)]
	public int Right;
	[FieldOffset(56)]
	public fixed byte Secondary[26];
	[FieldOffset(82)]
	public PackedTimestamp Extension;
}

/// <summary>
/// Index and Rank each take 4 bytes of an 8-byte slot, and Pointer fills the last 8 of the 24
/// bytes.
/// </summary>
[StructLayout(LayoutKind.Explicit, Pack = 4, Size = 24)]
internal struct TimerSlot
{
	[FieldOffset(0)]
	public uint Index;
	[FieldOffset(8)]
	public uint Rank;
	[FieldOffset(16)]
	public IntPtr Pointer;
}

[StructLayout(LayoutKind.Explicit, Size = 8)]
internal struct TickValue
{
	[FieldOffset(0)]
	public long Stamp;
}

/// <summary>
/// The four 18-byte buffers are back to back, each starting 18 bytes after the one before (16, 34,
/// 52, 70), and the last ends at 87 just before Low; Extra ends at 113, leaving 114 and 115 unused
/// before Left.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
internal unsafe struct OrderRecord
{
	[FieldOffset(0)]
	public fixed byte Anchor[5];
	[FieldOffset(8)]
	public int Step;
	[FieldOffset(12)]
	public fixed byte Marker[4];
	[FieldOffset(16)]
	public fixed byte Reference[18];
	[FieldOffset(34)]
	public fixed byte Option[18];
	[FieldOffset(52)]
	public fixed byte Reason[18];
	[FieldOffset(70)]
	public fixed byte Mode[18];
	[FieldOffset(88)]
	public int Low;
	[FieldOffset(92)]
	public int High;
	[FieldOffset(96)]
	public fixed byte Extra[18];
	[FieldOffset(116)]
	public int Left;
	[FieldOffset(120)]
	public int Right;
}

/// <summary>
/// Head, Body and Tail fill bytes 0 to 34 and byte 35 is unused; Pricing and Spread are 21 bytes
/// each, so 66+21=87 and 87+21=108, where Min starts; Volume ends at 124, three bytes before
/// StartIndex.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
internal unsafe struct QuoteRecord
{
	[FieldOffset(0)]
	public fixed byte Head[5];
	[FieldOffset(5)]
	public fixed byte Body[26];
	[FieldOffset(31)]
	public fixed byte Tail[4];
	[FieldOffset(36)]
	public int Left;
	[FieldOffset(40)]
	public int Top;
	[FieldOffset(44)]
	public int Bottom;
	[FieldOffset(48)]
	public fixed byte Quote[18];
	[FieldOffset(66)]
	public fixed byte Pricing[21];
	[FieldOffset(87)]
	public fixed byte Spread[21];
	[FieldOffset(108)]
	public int Min;
	[FieldOffset(112)]
	public int Max;
	[FieldOffset(116)]
	public fixed byte Volume[9];
	[FieldOffset(128)]
	public int StartIndex;
	[FieldOffset(132)]
	public int EndIndex;
	[FieldOffset(136)]
	public PackedTimestamp Extension;
}

/// <summary>
/// Revision takes bytes 0 to 3, and bytes 4 to 7 are unused before the 8-byte Timestamp fills the
/// 16-byte size.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 16)]
internal struct SequenceRecord
{
	[FieldOffset(0)]
	public uint Revision;
	[FieldOffset(8)]
	public long Timestamp;
}

/// <summary>
/// Detail covers bytes 20 to 45, and Extra starts at 48.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
internal unsafe struct ListingRecord
{
	[FieldOffset(0)]
	public fixed byte Header[5];
	[FieldOffset(8)]
	public int Count;
	[FieldOffset(12)]
	public int Total;
	[FieldOffset(16)]
	public fixed byte Kind[4];
	[FieldOffset(20)]
	public fixed byte Detail[26];
	[FieldOffset(48)]
	public int Extra;
}

[StructLayout(LayoutKind.Explicit, Size = 32)]
internal unsafe struct MemoryBlock
{
	[FieldOffset(0)]
	public uint Code;
	[FieldOffset(4)]
	public uint Status;
	[FieldOffset(8)]
	public long Tick;
	[FieldOffset(16)]
	public NativeRecord2* Buffer;
}

/// <summary>
/// High is only three bytes long (12 to 14), so Low starts at 15 and Close at 15+18=33, ending at
/// byte 50.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
internal unsafe struct PriceRecord
{
	[FieldOffset(0)]
	public fixed byte Open[5];
	[FieldOffset(8)]
	public int Count;
	[FieldOffset(12)]
	public fixed byte High[3];
	[FieldOffset(15)]
	public fixed byte Low[18];
	[FieldOffset(33)]
	public fixed byte Close[18];
}

[StructLayout(LayoutKind.Explicit, Pack = 4, Size = 12)]
internal struct SnapshotHeader
{
	[FieldOffset(0)]
	public uint Code;
	[FieldOffset(4)]
	public uint Version;
	[FieldOffset(8)]
	public IntPtr Handle;
}

[StructLayout(LayoutKind.Explicit)]
internal struct StatusWrapper
{
	[FieldOffset(0)]
	public int Status;
}

/// <summary>
/// Timestamp at 12 and Tick at 52 are 8-byte fields at offsets that are not multiples of 8; Body
/// ends at 41 and Trailer at 81, each leaving two unused bytes before the next int.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
internal unsafe struct TradeRecord
{
	[FieldOffset(0)]
	public fixed byte Header[5];
	[FieldOffset(8)]
	public int Count;
	[FieldOffset(12)]
	public long Timestamp;
	[FieldOffset(20)]
	public int Flags;
	[FieldOffset(24)]
	public fixed byte Body[18];
	[FieldOffset(44)]
	public int Size;
	[FieldOffset(48)]
	public int Limit;
	[FieldOffset(52)]
	public long Tick;
	[FieldOffset(60)]
	public int Offset;
	[FieldOffset(64)]
	public fixed byte Trailer[18];
	[FieldOffset(84)]
	public int Extent;
	[FieldOffset(88)]
	public PackedTimestamp Extension;
}

/// <summary>
/// The first 108 bytes match QuoteRecord; then three ints are used instead of two, so Level ends at
/// 128 and StartIndex moves to 132.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
internal unsafe struct ExecutionRecord
{
	[FieldOffset(0)]
	public fixed byte Primary[5];
	[FieldOffset(5)]
	public fixed byte Secondary[26];
	[FieldOffset(31)]
	public fixed byte Tertiary[4];
	[FieldOffset(36)]
	public int Count;
	[FieldOffset(40)]
	public int Low;
	[FieldOffset(44)]
	public int High;
	[FieldOffset(48)]
	public fixed byte Reference[18];
	[FieldOffset(66)]
	public fixed byte Option[21];
	[FieldOffset(87)]
	public fixed byte Flag[21];
	[FieldOffset(108)]
	public int Size;
	[FieldOffset(112)]
	public int Mode;
	[FieldOffset(116)]
	public int Index;
	[FieldOffset(120)]
	public fixed byte Level[9];
	[FieldOffset(132)]
	public int StartIndex;
	[FieldOffset(136)]
	public int EndIndex;
	[FieldOffset(140)]
	public PackedTimestamp Extension;
}

/// <summary>
/// The four buffers are contiguous (5+8=13, 13+8=21, 21+26=47), and one byte is left unused before
/// Count at 48.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
internal unsafe struct BookRecord
{
	[FieldOffset(0)]
	public fixed byte Source[5];
	[FieldOffset(5)]
	public fixed byte Alt[8];
	[FieldOffset(13)]
	public fixed byte Target[8];
	[FieldOffset(21)]
	public fixed byte Extra[26];
	[FieldOffset(48)]
	public int Count;
}

/// <summary>
/// Last covers bytes 16 to 41 and Volume 42 to 67, so Low follows with no gap at 68.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
internal unsafe struct DepthRecord
{
	[FieldOffset(0)]
	public fixed byte Bid[5];
	[FieldOffset(8)]
	public int Count;
	[FieldOffset(12)]
	public fixed byte Ask[4];
	[FieldOffset(16)]
	public fixed byte Last[26];
	[FieldOffset(42)]
	public fixed byte Volume[26];
	[FieldOffset(68)]
	public int Low;
	[FieldOffset(72)]
	public int High;
}
