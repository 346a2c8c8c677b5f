namespace StockSharp.Algo.Import
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Linq;

	using Ecng.Common;
	using Ecng.Serialization;

	using StockSharp.Algo.Logging;
	using StockSharp.Logging;
	using StockSharp.Messages;

	/// <summary>
	/// A column of an import file and the message field it fills.
	/// </summary>
	public class FieldMapping : IEquatable<FieldMapping>
	{
		private readonly Action<Message, string> _apply;

		/// <summary>
		/// Initializes a new instance of the <see cref="FieldMapping"/>.
		/// </summary>
		public FieldMapping(string name, string displayName, bool isRequired, Action<Message, string> apply)
		{
			if (name == null)
				throw new ArgumentNullException(nameof(name));

			if (apply == null)
				throw new ArgumentNullException(nameof(apply));

			Name = name;
			DisplayName = displayName;
			IsRequired = isRequired;
			_apply = apply;
		}

		/// <summary>
		/// The field's name.
		/// </summary>
		public string Name { get; }

		/// <summary>
		/// The shown name.
		/// </summary>
		public string DisplayName { get; }

		/// <summary>
		/// Whether every file must have it.
		/// </summary>
		public bool IsRequired { get; }

		/// <summary>
		/// Whether the field is an adapter's security id.
		/// </summary>
		public bool IsAdapter => AdapterType != null;

		/// <summary>
		/// The adapter whose id the field is.
		/// </summary>
		public Type AdapterType { get; set; }

		/// <summary>
		/// Puts the column's text into the message.
		/// </summary>
		public void Apply(Message message, string value) => _apply(message, value);

		/// <inheritdoc />
		public bool Equals(FieldMapping other) => other != null && Name == other.Name;

		/// <inheritdoc />
		public override bool Equals(object obj) => Equals(obj as FieldMapping);

		/// <inheritdoc />
		public override int GetHashCode() => Name.GetHashCode();

		/// <inheritdoc />
		public override string ToString() => Name;
	}

	/// <summary>
	/// Reads import files line by line into messages.
	/// </summary>
	public class CsvParser
	{
		private readonly FieldMapping[] _fields;

		/// <summary>
		/// Initializes a new instance of the <see cref="CsvParser"/>.
		/// </summary>
		/// <param name="dataType">The kind of data in the files.</param>
		/// <param name="fields">The columns, in file order.</param>
		public CsvParser(DataType dataType, IEnumerable<FieldMapping> fields)
		{
			if (dataType == null)
				throw new ArgumentNullException(nameof(dataType));

			if (fields == null)
				throw new ArgumentNullException(nameof(fields));

			DataType = dataType;
			_fields = fields.ToArray();
		}

		/// <summary>
		/// The kind of data.
		/// </summary>
		public DataType DataType { get; }

		/// <summary>
		/// The column separator.
		/// </summary>
		public string ColumnSeparator { get; set; } = ",";

		/// <summary>
		/// The number of header lines skipped.
		/// </summary>
		public int SkipFromHeader { get; set; }

		/// <summary>
		/// The source the parse errors are logged to.
		/// </summary>
		public ILogReceiver Parent { get; set; }

		private Message CreateMessage()
		{
			if (DataType == DataType.Securities)
				return new SecurityMessage();
			if (DataType == DataType.Ticks)
				return new ExecutionMessage { ExecutionType = ExecutionTypes.Tick };
			if (DataType == DataType.MarketDepth)
				return new QuoteChangeMessage();

			throw new NotSupportedException(DataType.ToString());
		}

		/// <summary>
		/// The messages of the file, one a line; a line that cannot be read is logged to <see cref="Parent"/> and skipped.
		/// </summary>
		/// <param name="fileName">The file.</param>
		/// <param name="isCancelled">Asked with the line number before each line; true stops. May be null.</param>
		public IEnumerable<Message> Parse(string fileName, Func<int, bool> isCancelled)
		{
			var lineIndex = 0;

			foreach (var line in File.ReadLines(fileName).Skip(SkipFromHeader))
			{
				lineIndex++;

				if (line.IsEmpty())
					continue;

				if (isCancelled?.Invoke(lineIndex) == true)
					yield break;

				var cells = line.Split(ColumnSeparator);
				Message message = null;

				try
				{
					if (cells.Length < _fields.Length)
						throw new FormatException($"Line {lineIndex}: {cells.Length} columns, {_fields.Length} expected.");

					message = CreateMessage();

					for (var i = 0; i < _fields.Length; i++)
						_fields[i].Apply(message, cells[i].Trim());
				}
				catch (FormatException ex)
				{
					Parent?.AddErrorLog(ex.Message);
					continue;
				}

				yield return message;
			}
		}
	}

	/// <summary>
	/// What to import: the data kind, the files, and the columns.
	/// </summary>
	public class ImportSettings : Ecng.Serialization.IPersistable
	{
		private DataType _dataType = DataType.Securities;

		/// <summary>
		/// The kind of data.
		/// </summary>
		public DataType DataType
		{
			get => _dataType;
			set
			{
				if (value == null)
					throw new ArgumentNullException(nameof(value));

				_dataType = value;
				SelectedFields = AllFields.Where(f => f.IsRequired).ToArray();
			}
		}

		/// <summary>
		/// One file to read, or none to read the folder.
		/// </summary>
		public string FileName { get; set; }

		/// <summary>
		/// The folder whose files are read.
		/// </summary>
		public string Directory { get; set; }

		/// <summary>
		/// The mask of the folder's files.
		/// </summary>
		public string FileMask { get; set; } = "*.csv";

		/// <summary>
		/// The column separator.
		/// </summary>
		public string ColumnSeparator { get; set; } = ",";

		/// <summary>
		/// The number of header lines skipped.
		/// </summary>
		public int SkipFromHeader { get; set; }

		/// <summary>
		/// The columns of the files, in file order.
		/// </summary>
		public IEnumerable<FieldMapping> SelectedFields { get; set; } = Array.Empty<FieldMapping>();

		private static decimal Dec(string s) => decimal.Parse(s, NumberStyles.Any, CultureInfo.InvariantCulture);

		private static DateTimeOffset Time(string s) => DateTimeOffset.Parse(s, CultureInfo.InvariantCulture);

		/// <summary>
		/// Every column the data kind can have.
		/// </summary>
		public IEnumerable<FieldMapping> AllFields
		{
			get
			{
				static void Id(Message m, Func<SecurityId, SecurityId> change)
				{
					switch (m)
					{
						case SecurityMessage s: s.SecurityId = change(s.SecurityId); break;
						case ExecutionMessage e: e.SecurityId = change(e.SecurityId); break;
						case QuoteChangeMessage q: q.SecurityId = change(q.SecurityId); break;
					}
				}

				yield return new FieldMapping(nameof(SecurityId.SecurityCode), "Code", true, (m, v) => Id(m, id => { id.SecurityCode = v; return id; }));
				yield return new FieldMapping(nameof(SecurityId.BoardCode), "Board", true, (m, v) => Id(m, id => { id.BoardCode = v; return id; }));

				if (DataType == DataType.Securities)
				{
					yield return new FieldMapping(nameof(SecurityMessage.Name), "Name", false, (m, v) => ((SecurityMessage)m).Name = v);
					yield return new FieldMapping(nameof(SecurityMessage.PriceStep), "Price step", false, (m, v) => ((SecurityMessage)m).PriceStep = Dec(v));
				}
				else if (DataType == DataType.Ticks)
				{
					yield return new FieldMapping(nameof(ExecutionMessage.ServerTime), "Time", true, (m, v) => ((ExecutionMessage)m).ServerTime = Time(v));
					yield return new FieldMapping(nameof(ExecutionMessage.TradePrice), "Price", true, (m, v) => ((ExecutionMessage)m).TradePrice = Dec(v));
					yield return new FieldMapping(nameof(ExecutionMessage.Volume), "Volume", true, (m, v) => ((ExecutionMessage)m).Volume = Dec(v));
				}
				else if (DataType == DataType.MarketDepth)
				{
					yield return new FieldMapping(nameof(QuoteChangeMessage.ServerTime), "Time", true, (m, v) => ((QuoteChangeMessage)m).ServerTime = Time(v));
					yield return new FieldMapping("Quote", "Side;Price;Volume", true, (m, v) =>
					{
						var parts = v.Split(';');
						var quote = new QuoteChange(parts[0].To<Sides>(), Dec(parts[1]), Dec(parts[2]));
						var q = (QuoteChangeMessage)m;

						if (quote.Side == Sides.Buy)
							q.Bids = q.Bids.Append(quote).ToArray();
						else
							q.Asks = q.Asks.Append(quote).ToArray();
					});
				}
			}
		}

		/// <summary>
		/// Copies the file format into the parser.
		/// </summary>
		public void FillParser(CsvParser parser)
		{
			if (parser == null)
				throw new ArgumentNullException(nameof(parser));

			parser.ColumnSeparator = ColumnSeparator;
			parser.SkipFromHeader = SkipFromHeader;
		}

		/// <summary>
		/// The files to read: <see cref="FileName"/>, else the folder's files that match the mask, in name order.
		/// </summary>
		public IEnumerable<string> GetFiles()
		{
			if (!FileName.IsEmpty())
				return new[] { FileName };

			return System.IO.Directory.GetFiles(Directory, FileMask).OrderBy(f => f, StringComparer.Ordinal).ToArray();
		}

		/// <inheritdoc />
		public void Load(SettingsStorage storage)
		{
			var names = storage.GetValue<string>(nameof(SelectedFields), string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries);

			DataType = storage.GetValue<string>(nameof(DataType)) switch
			{
				nameof(DataType.Ticks) => DataType.Ticks,
				nameof(DataType.MarketDepth) => DataType.MarketDepth,
				_ => DataType.Securities,
			};
			FileName = storage.GetValue<string>(nameof(FileName));
			Directory = storage.GetValue<string>(nameof(Directory));
			FileMask = storage.GetValue<string>(nameof(FileMask));
			ColumnSeparator = storage.GetValue<string>(nameof(ColumnSeparator));
			SkipFromHeader = storage.GetValue<int>(nameof(SkipFromHeader));
			SelectedFields = names.Select(n => AllFields.First(f => f.Name == n)).ToArray();
		}

		/// <inheritdoc />
		public void Save(SettingsStorage storage)
		{
			storage
				.SetValue(nameof(DataType), DataType.ToString())
				.SetValue(nameof(FileName), FileName)
				.SetValue(nameof(Directory), Directory)
				.SetValue(nameof(FileMask), FileMask)
				.SetValue(nameof(ColumnSeparator), ColumnSeparator)
				.SetValue(nameof(SkipFromHeader), SkipFromHeader)
				.SetValue(nameof(SelectedFields), string.Join(",", SelectedFields.Select(f => f.Name)));
		}
	}
}
