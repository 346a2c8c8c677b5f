// Stand-in for the Plaza II CGate native library: the memory it hands to its callers, a scheme (tables or
// messages with their fields) and the messages of a listener callback. The layout is the one that
// 004_Plaza reads (CGateMessages.cs: CGateNativeMessage and PlazaTableSet; Plaza2Messages.cs:
// NativeRecord2, NativeBuffer; FieldDescriptor.cs).
namespace CGateLib
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Runtime.InteropServices;
	using System.Text;

	/// <summary>
	/// A scheme in native memory: a chain of entries (80 bytes: next at 0, field count at 16, fields at
	/// 24, name at 40), each with an array of fields (80 bytes: name at 16, type text at 32, offset of
	/// the value at 48). A value of the entry is written at its field's offset in a buffer of its own.
	/// </summary>
	internal sealed class NativeScheme : IDisposable
	{
		private const int _recordSize = 80;

		private sealed class Field
		{
			public Type Type;
			public int Offset;
			public int Size;
		}

		private readonly List<IntPtr> _memory = new List<IntPtr>();
		private readonly List<string> _names = new List<string>();
		private readonly List<Field[]> _fields = new List<Field[]>();
		private readonly List<int> _sizes = new List<int>();

		/// <summary>
		/// The scheme of the entries, each a list of fields (name and a sample value that gives the type).
		/// </summary>
		public NativeScheme(IEnumerable<KeyValuePair<string, List<KeyValuePair<string, object>>>> entries)
		{
			IntPtr last = IntPtr.Zero;

			foreach (var entry in entries)
			{
				var record = Alloc(_recordSize);
				var array = Alloc(_recordSize * Math.Max(1, entry.Value.Count));
				var fields = new Field[entry.Value.Count];
				var offset = 0;

				for (var i = 0; i < fields.Length; i++)
				{
					var (type, text, size) = TypeOf(entry.Value[i].Value);
					var ptr = array + i * _recordSize;

					Marshal.WriteIntPtr(ptr, 16, Text(entry.Value[i].Key));
					Marshal.WriteIntPtr(ptr, 32, Text(text));
					Marshal.WriteInt64(ptr, 48, offset);

					fields[i] = new Field { Type = type, Offset = offset, Size = size };
					offset += size;
				}

				Marshal.WriteInt64(record, 16, fields.Length);
				Marshal.WriteIntPtr(record, 24, array);
				Marshal.WriteIntPtr(record, 40, Text(entry.Key));

				if (last == IntPtr.Zero)
					Pointer = record;
				else
					Marshal.WriteIntPtr(last, 0, record);

				last = record;
				_names.Add(entry.Key);
				_fields.Add(fields);
				_sizes.Add(offset);
			}
		}

		/// <summary>The first entry.</summary>
		public IntPtr Pointer { get; }

		public int IndexOf(string entry) => _names.IndexOf(entry);

		/// <summary>
		/// The CGate type of a value: its type text, size and the .NET type it is written as.
		/// </summary>
		private static (Type, string, int) TypeOf(object sample)
		{
			switch (sample)
			{
				case sbyte _: return (typeof(sbyte), "i1", 1);
				case byte _: return (typeof(byte), "u1", 1);
				case short _: return (typeof(short), "i2", 2);
				case long _: return (typeof(long), "i8", 8);
				case ulong _: return (typeof(ulong), "time", 8);
				case double _: return (typeof(double), "f8", 8);
				case decimal _: return (typeof(decimal), "d26.8", 16);
				case string _: return (typeof(string), "c255", 256);
				default: return (typeof(int), "i4", 4);
			}
		}

		private IntPtr Alloc(int size)
		{
			var ptr = Marshal.AllocHGlobal(size);
			Marshal.Copy(new byte[size], 0, ptr, size);
			_memory.Add(ptr);
			return ptr;
		}

		private IntPtr Text(string text)
		{
			var ptr = Marshal.StringToHGlobalAnsi(text);
			_memory.Add(ptr);
			return ptr;
		}

		/// <summary>
		/// A buffer with the values of the entry (in field order, each turned into its field's type; a
		/// missing one stays zero). The caller frees it with <see cref="Marshal.FreeHGlobal"/>.
		/// </summary>
		public IntPtr Write(int entry, IList<object> values)
		{
			var fields = _fields[entry];
			var size = Math.Max(1, _sizes[entry]);
			var buffer = Marshal.AllocHGlobal(size);
			Marshal.Copy(new byte[size], 0, buffer, size);

			for (var i = 0; i < fields.Length && i < values.Count; i++)
			{
				if (values[i] == null)
					continue;

				var ptr = buffer + fields[i].Offset;

				switch (Convert.ChangeType(values[i], fields[i].Type, CultureInfo.InvariantCulture))
				{
					case sbyte v: Marshal.WriteByte(ptr, (byte)v); break;
					case byte v: Marshal.WriteByte(ptr, v); break;
					case short v: Marshal.WriteInt16(ptr, v); break;
					case int v: Marshal.WriteInt32(ptr, v); break;
					case long v: Marshal.WriteInt64(ptr, v); break;
					case ulong v: Marshal.WriteInt64(ptr, (long)v); break;
					case double v: Marshal.WriteInt64(ptr, BitConverter.DoubleToInt64Bits(v)); break;
					case decimal v: Marshal.StructureToPtr(v, ptr, false); break;
					case string v:
						var bytes = Encoding.UTF8.GetBytes(v);
						Marshal.Copy(bytes, 0, ptr, Math.Min(bytes.Length, fields[i].Size - 1));
						break;
				}
			}

			return buffer;
		}

		/// <summary>
		/// A listener callback message (48 bytes: type at 0, data size at 8, data at 16, entry index at
		/// 24, name at 32, a number at 40: user id, revision or life number). Freed by the caller.
		/// </summary>
		public static IntPtr Message(uint type, IntPtr data, int index, IntPtr name, long value)
		{
			var msg = Marshal.AllocHGlobal(48);
			Marshal.Copy(new byte[48], 0, msg, 48);
			Marshal.WriteInt32(msg, 0, (int)type);
			Marshal.WriteIntPtr(msg, 16, data);
			Marshal.WriteInt32(msg, 24, index);
			Marshal.WriteIntPtr(msg, 32, name);
			Marshal.WriteInt64(msg, 40, value);
			return msg;
		}

		public void Dispose()
		{
			_memory.ForEach(Marshal.FreeHGlobal);
			_memory.Clear();
		}
	}
}
