namespace Tests.Algo
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;

	using StockSharp.Algo.Import;
	using StockSharp.Algo.Logging;
	using StockSharp.Logging;
	using StockSharp.Messages;

	using Xunit;

	// The import preview (016 ImportPreviewWindow.Init) parses the settings' files through these calls.
	public class ImportTests : IDisposable
	{
		private sealed class Listener : ILogListener
		{
			public readonly List<LogMessage> Messages = new();

			public void WriteMessage(LogMessage message) => Messages.Add(message);
		}

		private readonly string _dir = Directory.CreateTempSubdirectory().FullName;

		public void Dispose() => Directory.Delete(_dir, true);

		[Fact]
		public void PreviewParsesTicksAndLogsBadLines()
		{
			File.WriteAllLines(Path.Combine(_dir, "a.csv"), new[]
			{
				"code;board;time;price;volume",
				"SBER;TQBR;2020-01-02 10:00:00 +03:00;250.5;10",
				"SBER;TQBR;2020-01-02 10:00:01 +03:00;x;10",
				"GAZP;TQBR;2020-01-02 10:00:02 +03:00;180;5",
			});
			File.WriteAllText(Path.Combine(_dir, "b.txt"), "not read");

			var settings = new ImportSettings { DataType = DataType.Ticks, Directory = _dir, ColumnSeparator = ";", SkipFromHeader = 1 };
			settings.SelectedFields = settings.AllFields.ToArray();

			using var logManager = new LogManager { ClearPendingOnDispose = false };
			var listener = new Listener();
			logManager.Listeners.Add(listener);

			var parser = new CsvParser(settings.DataType, settings.SelectedFields);
			settings.FillParser(parser);
			parser.Parent = logManager.Application;

			var messages = settings.GetFiles().SelectMany(f => parser.Parse(f, null)).Cast<ExecutionMessage>().ToArray();

			Assert.Equal(new[] { "SBER", "GAZP" }, messages.Select(m => m.SecurityId.SecurityCode));
			Assert.Equal(250.5m, messages[0].TradePrice);
			Assert.Equal(5m, messages[1].Volume);
			Assert.Equal(new DateTimeOffset(2020, 1, 2, 10, 0, 2, TimeSpan.FromHours(3)), messages[1].ServerTime);
			Assert.Single(listener.Messages, m => m.IsError);
		}

		[Fact]
		public void SettingsCloneKeepsFieldsAndQuotesSplitIntoRows()
		{
			var settings = new ImportSettings { DataType = DataType.MarketDepth, FileName = Path.Combine(_dir, "d.csv") };
			settings.SelectedFields = settings.AllFields.ToArray();
			File.WriteAllLines(settings.FileName, new[] { "SBER,TQBR,2020-01-02 10:00:00 +03:00,Buy;250;3" });

			var clone = Ecng.Serialization.PersistableHelper.Clone(settings);

			Assert.Equal(settings.SelectedFields, clone.SelectedFields);
			Assert.Equal(DataType.MarketDepth, clone.DataType);
			Assert.Equal(new[] { settings.FileName }, clone.GetFiles());

			var book = (QuoteChangeMessage)new CsvParser(clone.DataType, clone.SelectedFields).Parse(clone.FileName, null).Single();
			var row = book.ToTimeQuotes().Single();
			Assert.Equal((Sides.Buy, 250m, 3m, "SBER"), (row.Side, row.Price, row.Volume, row.SecurityId.SecurityCode));
		}
	}
}
