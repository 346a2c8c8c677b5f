/*
 * Downloads a day of FORTS deals through RtsHistorySource from a local FTP server and checks the
 * securities and trades it returns. Each test gets a fresh temp root holding the served folder and
 * a dump folder. The server starts on port 0, and the source is pointed at the port it reports.
 * ServeDay writes dBase III files built by Dbf, packed or loose, and SecurityStorage is the
 * in-memory store the source looks securities up in and saves new ones to.
 */
namespace Tests.EraA
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.IO.Compression;
	using System.Linq;
	using System.Text;

	using Ecng.Trading.Algo.History;
	using Ecng.Trading.Algo.History.Rts;
	using Ecng.Trading.BusinessEntities;

	using FtpHost;

	using Xunit;

	// FORTS deals of a day from an FTP server (the stand-in, on a free loopback port).
	public class RtsHistorySourceTests : IDisposable
	{
		/// <summary>
		/// The day served from the 20240305 folder that ServeDay writes.
		/// </summary>
		private static readonly DateTime _day = new(2024, 3, 5);
		private readonly string _root = Path.Combine(Path.GetTempPath(), "rts-" + Guid.NewGuid().ToString("N"));
		private readonly FtpServerHost _host;
		private readonly SecurityStorage _storage = new();

		public RtsHistorySourceTests()
		{
			Directory.CreateDirectory(Path.Combine(_root, "dump"));
			// Port 0 lets the server pick a free port, which is read back through _host.Port.
			_host = new FtpServerHost(Path.Combine(_root, "ftp"), 0);
			_host.Start();
		}

		public void Dispose()
		{
			_host.Dispose();
			// The server is disposed before everything the test wrote under the root is deleted
			// recursively.
			Directory.Delete(_root, true);
		}

		private sealed class SecurityStorage : ISecurityStorage
		{
			private readonly Dictionary<string, Security> _securities = new();

			public IEnumerable<Security> Securities => _securities.Values;

			public Security LoadById(string id) => _securities.GetValueOrDefault(id);

			public void Save(Security security) => _securities[security.Id] = security;
		}

		private RtsHistorySource Source() => new(_storage) { Host = "127.0.0.1", Port = _host.Port, DumpFolder = Path.Combine(_root, "dump") };

		// A dBase III file; a column is NAME:type (C text, N number, D date).
		private static byte[] Dbf(string columns, params object[][] rows)
		{
			// Each token loses its last two characters for the name and keeps its last one as the
			// type: "PRICE:N" gives PRICE and N.
			var fields = columns.Split(' ').Select(c => (Name: c[..^2], Type: c[^1])).ToArray();
			// Dates are written as 8 characters (yyyyMMdd); text and numbers get 16.
			int Width(char type) => type == 'D' ? 8 : 16;

			using var stream = new MemoryStream();
			var writer = new BinaryWriter(stream);
			// Header: version byte 3, three zero date bytes, record count, header length, record
			// length, then 20 reserved bytes. Header length is 32 plus 32 per field plus 1
			// terminator, so 6 fields give 225. Record length is 1 flag byte plus the field
			// widths.
			writer.Write((byte)3);
			writer.Write(new byte[3]);
			writer.Write(rows.Length);
			writer.Write((short)(33 + 32 * fields.Length));
			writer.Write((short)(1 + fields.Sum(f => Width(f.Type))));
			writer.Write(new byte[20]);

			foreach (var field in fields)
			{
				// A 32-byte field descriptor: the name from offset 0, the type letter at 11 and
				// the width at 16.
				var bytes = new byte[32];
				Encoding.ASCII.GetBytes(field.Name).CopyTo(bytes, 0);
				bytes[11] = (byte)field.Type;
				bytes[16] = (byte)Width(field.Type);
				writer.Write(bytes);
			}

			// 0x0D ends the field descriptors.
			writer.Write((byte)0x0D);

			foreach (var row in rows)
			{
				// A space flags the record as not deleted.
				writer.Write((byte)' ');

				for (var i = 0; i < fields.Length; i++)
				{
					// Each value is written as left-aligned ASCII padded to its column width.
					// PadRight does not shorten a longer value.
					var text = row[i] is DateTime date ? date.ToString("yyyyMMdd") : Convert.ToString(row[i], CultureInfo.InvariantCulture);
					writer.Write(Encoding.ASCII.GetBytes(text.PadRight(Width(fields[i].Type))));
				}
			}

			// 0x1A ends the file.
			writer.Write((byte)0x1A);
			writer.Flush();
			return stream.ToArray();
		}

		/// <summary>
		/// A deal row in dealColumns order: ISIN, ID_DEAL, VOLUME 2, PRICE, the test day and
		/// SYSTIME.
		/// </summary>
		private static object[] Deal(string isin, long id, double price, string time) => new object[] { isin, id, 2, price, _day, time };

		// Puts the day's files into the served folder, packed in the day's archive (a ZIP named .rar, as the source opens it) or one by one.
		private void ServeDay(bool packed, params object[][] deals)
		{
			const string dealColumns = "ISIN:C ID_DEAL:N VOLUME:N PRICE:N TIME:D SYSTIME:C";
			var folder = Path.Combine(_root, "ftp", "collective", "FORTS", "20240305");
			Directory.CreateDirectory(folder);
			Directory.CreateDirectory(Path.Combine(_root, "ftp", "collective", "FORTS", "20240304"));

			// One instrument, RIH4, with short name RTS-3.24, plus the day's deals. The deal with
			// ISIN UNKNOWN in deals_M_f does not abort the day, unlike the unknown ISIN in deals_f
			// in the last test.
			var files = new Dictionary<string, byte[]>
			{
				["instruments_f.dbf"] = Dbf("INSTRID:C SHORTNAME:C LOWERLIMIT:N MINSTEP:N STEPPRICE:N LOTSIZE:N", new object[] { "RIH4", "RTS-3.24", 140000, 10, 14.5, 1 }),
				["deals_f.dbf"] = Dbf(dealColumns, deals),
				["deals_M_f.dbf"] = Dbf(dealColumns, Deal("UNKNOWN", 9, 1, "10:00:09")),
			};

			if (!packed)
			{
				foreach (var file in files)
					File.WriteAllBytes(Path.Combine(folder, file.Key), file.Value);

				return;
			}

			// Packed form: a ZIP archive named .rar, with one entry per file.
			using var zip = ZipFile.Open(Path.Combine(folder, "20240305.rar"), ZipArchiveMode.Create);

			foreach (var file in files)
			{
				// Each entry stream is disposed before the next entry is created.
				using var entry = zip.CreateEntry(file.Key).Open();
				entry.Write(file.Value);
			}
		}

		[Fact]
		public void DownloadsDayAndReadsInstrumentsAndDeals()
		{
			// Deal 2 has price 0 and is left out of the expected trades.
			ServeDay(true, Deal("RIH4", 1, 150000, "10:00:01"), Deal("RIH4", 2, 0, "10:00:02"), Deal("RIH4", 3, 150010, "10:00:03"));
			var source = Source();

			var trades = source.GetTrades(_day);

			var security = Assert.Single(trades.Keys);
			// Id is the short name plus @RTS, Code is the short name, Name is INSTRID, and MINSTEP
			// and STEPPRICE give the step size and step price.
			Assert.Equal(("RTS-3.24@RTS", "RTS-3.24", "RIH4", 1, 10.0, 14.5), (security.Id, security.Code, security.Name, security.MinLotSize, security.MinStepSize, security.MinStepPrice));
			Assert.Same(Exchange.Rts, security.Exchange);
			Assert.Same(security, _storage.LoadById("RTS-3.24@RTS"));
			// SYSTIME 10:00:01 on the test day becomes the trade time.
			Assert.Equal(new[] { (1L, 150000.0, _day.AddHours(10).AddSeconds(1)), (3L, 150010.0, _day.AddHours(10).AddSeconds(3)) },
				trades[security].Select(t => (t.Id, t.Price, t.Time)));
			Assert.All(trades[security], t => Assert.Same(security, t.Security));

			// The next day has no folder on the server, and the result is empty rather than an
			// exception.
			Assert.Empty(source.GetTrades(_day.AddDays(1)));
		}

		[Fact]
		public void DownloadsDayServedAsSeparateFiles()
		{
			ServeDay(false, Deal("RIH4", 1, 150000, "10:00:01"));

			var trades = Source().GetTrades(_day);

			Assert.Equal(1, Assert.Single(Assert.Single(trades).Value).Id);
		}

		[Fact]
		public void DealOfUnknownInstrumentAbortsTheDayUnlessStored()
		{
			ServeDay(true, Deal("RIH4", 1, 150000, "10:00:01"), Deal("SiH4", 2, 90000, "10:00:02"));

			// SiH4 is neither in instruments_f nor in the storage, so the whole day throws.
			Assert.Throws<InvalidOperationException>(() => Source().GetTrades(_day));

			// Once a security named SiH4 is stored, the deal maps to it and the day loads.
			var stored = new Security { Id = "Si-3.24@RTS", Code = "Si-3.24", Name = "SiH4" };
			_storage.Save(stored);

			var trades = Source().GetTrades(_day);

			Assert.Equal(2, trades.Count);
			// The stored instance itself is a key of the result.
			Assert.Equal(2, Assert.Single(trades[stored]).Id);
		}
	}
}
