using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using StockSharp.Plaza.Metadata;

/// <summary>
/// Layout of a message the CGate library hands to a listener callback. A message of the data kind
/// holds its field values at the offsets its scheme gives.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 48)]
internal struct CGateNativeMessage
{
	[FieldOffset(0)]
	public uint Type;

	[FieldOffset(8)]
	public IntPtr DataSize;

	[FieldOffset(16)]
	public IntPtr Data;

	/// <summary>Table index in the scheme (stream data, clear deleted).</summary>
	[FieldOffset(24)]
	public uint Index;

	/// <summary>Message or table name (ANSI).</summary>
	[FieldOffset(32)]
	public IntPtr Name;

	/// <summary>User id (replies, timeouts), revision (clear deleted), life number.</summary>
	[FieldOffset(40)]
	public long Value;
}

/// <summary>
/// Reads field values of a message by its name.
/// </summary>
internal interface IMessageSender
{
	object ReadField(string message, IntPtr data, string field);
}

/// <summary>
/// The tables (or messages) of a CGate scheme with their fields, in scheme order. The scheme is a
/// chain of <see cref="NativeRecord2"/>: <c>headPointer</c> the next entry, <c>pointerA</c> the
/// name, <c>sequenceB</c> the field count, <c>linkPointer</c> the fields as an array of
/// <see cref="NativeBuffer"/>.
/// </summary>
internal sealed class PlazaTableSet : IMessageSender
{
	private readonly IDictionary<string, FieldDescriptor[]> _tables = new Dictionary<string, FieldDescriptor[]>();

	public unsafe PlazaTableSet(IntPtr scheme)
	{
		for (var entry = (NativeRecord2*)scheme; entry != null; entry = (NativeRecord2*)entry->headPointer)
		{
			var fields = new FieldDescriptor[entry->sequenceB];

			for (var i = 0; i < fields.Length; i++)
				fields[i] = new FieldDescriptor(entry->linkPointer + i);

			_tables.Add(Marshal.PtrToStringAnsi(entry->pointerA), fields);
		}
	}

	public IDictionary<string, FieldDescriptor[]> GetTables()
	{
		return _tables;
	}

	object IMessageSender.ReadField(string message, IntPtr data, string field)
	{
		foreach (var descriptor in _tables[message])
		{
			if (descriptor.Name == field)
				return ReadValue(data, descriptor);
		}

		throw new ArgumentOutOfRangeException(nameof(field), field, message);
	}

	/// <summary>
	/// Value of a field, boxed by its scheme type; time is the packed YYYYMMDDhhmmssfff number.
	/// </summary>
	public static object ReadValue(IntPtr data, FieldDescriptor descriptor)
	{
		var ptr = data + (int)descriptor.GetOffset();
		var type = descriptor.GetFieldType();

		if (type is PlazaStringType)
			return Marshal.PtrToStringAnsi(ptr);

		if (type is PlazaDecimalType || type.DotNetType == typeof(decimal))
			return Marshal.PtrToStructure<decimal>(ptr);

		switch (Type.GetTypeCode(type.DotNetType))
		{
			case TypeCode.Boolean:
				return (sbyte)Marshal.ReadByte(ptr);
			case TypeCode.Byte:
				return Marshal.ReadByte(ptr);
			case TypeCode.Int16:
				return Marshal.ReadInt16(ptr);
			case TypeCode.UInt16:
				return (ushort)Marshal.ReadInt16(ptr);
			case TypeCode.Int32:
				return Marshal.ReadInt32(ptr);
			case TypeCode.UInt32:
				return (uint)Marshal.ReadInt32(ptr);
			case TypeCode.Int64:
				return Marshal.ReadInt64(ptr);
			case TypeCode.UInt64:
			case TypeCode.DateTime:
				return (ulong)Marshal.ReadInt64(ptr);
			case TypeCode.Double:
				return BitConverter.Int64BitsToDouble(Marshal.ReadInt64(ptr));
			default:
				throw new NotSupportedException(type.ToString());
		}
	}
}

/// <summary>
/// A message with named fields (a reply on the transaction listener).
/// </summary>
internal abstract class MessageBase : PlazaMessage
{
	private readonly string _request;
	private readonly IMessageSender _parser;
	private readonly IntPtr _data;

	protected MessageBase(string request, MessageType type, IMessageSender parser, IntPtr message)
		: base(type)
	{
		_request = request;
		_parser = parser;
		_data = message;
	}

	public object GetField(string name)
	{
		return _parser.ReadField(_request, _data, name);
	}
}

/// <summary>
/// A row of a replicated table; values by column position.
/// </summary>
internal sealed class StreamDataMessage : PlazaMessage, IValueLookup
{
	private readonly FieldDescriptor[] _fields;
	private readonly IntPtr _data;

	public StreamDataMessage(string name, FieldDescriptor[] fields, IntPtr data)
		: base(MessageType.MsgStreamData)
	{
		Name = name;
		_fields = fields;
		_data = data;
	}

	public string Name { get; private set; }

	object IValueLookup.GetValue(uint index)
	{
		return PlazaTableSet.ReadValue(_data, _fields[index]);
	}
}

/// <summary>
/// The stream went online.
/// </summary>
internal sealed class OnlineMessage : PlazaMessage
{
	public OnlineMessage()
		: base(MessageType.MsgP2ReplOnline)
	{
	}
}

/// <summary>
/// The session a close message belongs to.
/// </summary>
internal sealed class Session
{
}

/// <summary>
/// Order types of the MICEX status text.
/// </summary>
internal enum OrderType
{
	Limit = 0,
	Market,
	Conditional,
}
