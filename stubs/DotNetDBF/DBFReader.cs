// Stand-in for the DotNetDBF library: reads dBase III files (fields C, N, F, D, L).
namespace DotNetDBF
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Text;

	/// <summary>
	/// A column of a dBase file.
	/// </summary>
	public class DBFField
	{
		/// <summary>Column name.</summary>
		public string Name { get; internal set; }

		/// <summary>Column type letter.</summary>
		public char DataType { get; internal set; }

		/// <summary>Column width in bytes.</summary>
		public int FieldLength { get; internal set; }
	}

	/// <summary>
	/// Reads the records of a dBase III file one by one.
	/// </summary>
	public class DBFReader : IDisposable
	{
		private readonly BinaryReader _reader;
		private readonly int _recordLength;
		private int _read;

		/// <summary>
		/// Opens the file and reads its header.
		/// </summary>
		public DBFReader(string path)
		{
			_reader = new BinaryReader(File.OpenRead(path), Encoding.Latin1);
			_reader.ReadBytes(4);
			RecordCount = _reader.ReadInt32();
			int headerLength = _reader.ReadInt16();
			_recordLength = _reader.ReadInt16();
			_reader.ReadBytes(20);

			var fields = new List<DBFField>();

			for (var pos = 32; pos + 32 < headerLength; pos += 32)
			{
				var bytes = _reader.ReadBytes(32);
				var nameLength = Array.IndexOf(bytes, (byte)0, 0, 11);
				fields.Add(new DBFField
				{
					Name = Encoding.Latin1.GetString(bytes, 0, nameLength < 0 ? 11 : nameLength),
					DataType = (char)bytes[11],
					FieldLength = bytes[16],
				});
			}

			Fields = fields.ToArray();
			_reader.BaseStream.Position = headerLength;
		}

		/// <summary>The columns.</summary>
		public DBFField[] Fields { get; }

		/// <summary>The number of records the header states.</summary>
		public int RecordCount { get; }

		/// <summary>
		/// Reads the next record that is not marked deleted; null past the end.
		/// </summary>
		public object[] NextRecord()
		{
			while (_read < RecordCount)
			{
				_read++;
				var bytes = _reader.ReadBytes(_recordLength);

				if (bytes.Length < _recordLength)
					return null;

				if (bytes[0] == (byte)'*')
					continue;

				var record = new object[Fields.Length];
				var offset = 1;

				for (var i = 0; i < Fields.Length; i++)
				{
					var field = Fields[i];
					record[i] = ToValue(field.DataType, Encoding.Latin1.GetString(bytes, offset, field.FieldLength));
					offset += field.FieldLength;
				}

				return record;
			}

			return null;
		}

		private static object ToValue(char type, string text)
		{
			switch (type)
			{
				case 'N':
				case 'F':
					return text.Trim().Length == 0 ? null : decimal.Parse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
				case 'D':
					return text.Trim().Length == 0 ? null : DateTime.ParseExact(text, "yyyyMMdd", CultureInfo.InvariantCulture);
				case 'L':
					return "YyTt".Contains(text[0]);
				default:
					return text;
			}
		}

		/// <summary>Closes the file.</summary>
		public void Dispose()
		{
			_reader.Dispose();
		}
	}
}
