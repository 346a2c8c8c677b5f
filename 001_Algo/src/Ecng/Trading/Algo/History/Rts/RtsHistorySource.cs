/*
 * Builds lists of trades for each security over one trading day, using history files from an FTP
 * folder. GetTrades lists the remote folder, caching that list for the current day. It then
 * downloads the day's files into a local dump folder, either as one packed archive or as separate
 * .dbf files. Instrument files are parsed first to load or create securities in a shared
 * name-keyed dictionary, and deal files are parsed next and turned into trades through that
 * dictionary. Parsing runs under a culture whose decimal separator is '.', and the previous
 * culture is put back afterwards.
 */
namespace Ecng.Trading.Algo.History.Rts
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Threading;

	using DotNetDBF;

	using Ecng.Collections;
	using Ecng.Common;
	using Ecng.Trading.BusinessEntities;

	using ICSharpCode.SharpZipLib.Zip;

	using LumiSoft.Net.FTP.Client;

	public class RtsHistorySource
	{
		/// <summary>
		/// The day on which _ftpFiles was last fetched. Its default value never equals today, so
		/// the first call always lists the FTP folder.
		/// </summary>
		private DateTime _updateDate;

		/// <summary>
		/// The entry names in FolderPath as of _updateDate. If the date suffix is not among them,
		/// GetTrades returns an empty dictionary.
		/// </summary>
		private string[] _ftpFiles;

		/// <summary>
		/// Keyed by instrument name (INSTRID), which is the value deal rows carry in ISIN. It is
		/// seeded from storage and then overwritten from the instrument files.
		/// </summary>
		private readonly Dictionary<string, Security>
			_securities = new Dictionary<string, Security>();

		/// <summary>
		/// A copy of the thread culture in which only the decimal separator is forced to '.'. It is
		/// used while DBF values are converted.
		/// </summary>
		private readonly CultureInfo _dbfCulture;

		public RtsHistorySource(ISecurityStorage securityStorage)
		{
			if (securityStorage == null)
				throw new ArgumentNullException("securityStorage");

			SecurityStorage = securityStorage;

			Host = "ftp.micex.ru";
			Port = 21;
			UserName = "anonymous";
			Password = "anonymous";
			FolderPath = "/collective/FORTS";

			var ci = new CultureInfo(Thread.CurrentThread.CurrentCulture.Name);
			ci.NumberFormat.NumberDecimalSeparator = ".";
			_dbfCulture = ci;
		}

		public string Host { get; set; }
		public int Port { get; set; }
		public string UserName { get; set; }
		public string Password { get; set; }
		public string FolderPath { get; set; }
		/// <summary>
		/// The local root for downloads, with one subfolder per day named by the date suffix. It
		/// must be set before GetTrades runs, because Path.Combine throws on null.
		/// </summary>
		public string DumpFolder { get; set; }

		public ISecurityStorage SecurityStorage { get; private set; }

		public IDictionary<Security, List<Trade>> GetTrades(DateTime time)
		{
			// Seeding happens only while the dictionary is empty, so storage is read again only if
			// it holds no @RTS securities.
			if (_securities.Count == 0)
			{
				foreach (var s in SecurityStorage.Securities)
				{
					if (s.Id.EndsWith("@RTS"))
						_securities.Add(s.Name, s);
				}
			}

			// For example, 5 March 2010 gives "20100305", which names both the remote day folder
			// and the local subfolder.
			var suffix = StringHelper.Put("{0:D4}{1:D2}{2:D2}", time.Year, time.Month, time.Day);

			var trades = new Dictionary<Security, List<Trade>>();

			var folder = Path.Combine(DumpFolder, suffix);

			using (var ftp = new FTP_Client())
			{
				ftp.Connect(Host, Port);
				ftp.Authenticate(UserName, Password);

				// The remote listing is refreshed at most once per calendar day of the local
				// clock. Later calls that day reuse it, even if new day folders appear on the
				// server.
				if (_updateDate.Date != DateTime.Today)
				{
					_ftpFiles = ftp.GetList(FolderPath).Select(i => i.Name).ToArray();
					_updateDate = DateTime.Today;
				}

				if (!_ftpFiles.Contains(suffix))
					return trades;

				var ftpFolder = Path.Combine(FolderPath, suffix);

				var fileName = suffix + ".rar";
				var zipped = Path.Combine(DumpFolder, fileName);

				// If the local archive file already exists, nothing is downloaded and the day
				// folder is parsed as it stands.
				if (!File.Exists(zipped))
				{
					var items = ftp.GetList(ftpFolder);

					var files = items.Where(i => Path.GetExtension(i.Name).CompareIgnoreCase(".rar"));
					var archive = items.FirstOrDefault(i => i.Name.Contains(fileName));

					if (archive != null)
					{
						// The archive is fetched only when some .rar name in the remote folder has
						// no file of the same name in the local day folder.
						if (files.Any(f => !File.Exists(Path.Combine(folder, f.Name))))
						{
							using (var stream = new MemoryStream())
							{
								ftp.GetFile(Path.Combine(ftpFolder, fileName), stream);

								File.WriteAllBytes(zipped, stream.To<byte[]>());

								using (var zip = new ZipFile(stream))
								{
									zip.IsStreamOwner = false;

									// Every entry name goes through GetLocalPath before
									// extraction, so an entry that resolves outside the day folder
									// throws and nothing is extracted.
									foreach (ZipEntry entry in zip)
										GetLocalPath(folder, entry.Name);
								}

								new FastZip().ExtractZip(stream, folder, FastZip.Overwrite.Always, null, null, null, false, true);
							}
						}
					}
					else
					{
						// Without an archive, each .dbf file is fetched only if it is missing
						// locally, so a partly downloaded day is completed on a later call.
						if (!Directory.Exists(folder))
							Directory.CreateDirectory(folder);

						items.Where(i => Path.GetExtension(i.Name).CompareIgnoreCase(".dbf")).ForEach(f =>
						{
							var file = GetLocalPath(folder, f.Name);

							if (!File.Exists(file))
							{
								using (var stream = new MemoryStream())
								{
									ftp.GetFile(Path.Combine(ftpFolder, f.Name), stream);

									File.WriteAllBytes(file, stream.To<byte[]>());
								}
							}
						});
					}
				}
			}

			// The culture swap is per thread, and the finally block restores it even when parsing
			// throws.
			var currentCulture = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = _dbfCulture;

			try
			{
				// Instrument files are read before deal files so that each deal's ISIN can be
				// resolved through _securities.
				foreach (var filePath in Directory.GetFiles(folder, "instruments_*.dbf"))
				{
					var filename = Path.GetFileName(filePath);

					if (filename == null)
						throw new InvalidOperationException();

					// Files whose name contains "A1" have no LOTSIZE column, and their securities
					// get a lot size of 1.
					var isFirstType = !filename.Contains("A1");

					using (var reader = new DBFReader(filePath))
					{
						// First throws InvalidOperationException if a required column is missing
						// from the file.
						var colInstrId = reader.Fields.IndexOf(reader.Fields.First(f => f.Name == "INSTRID"));
						var colShortName = reader.Fields.IndexOf(reader.Fields.First(f => f.Name == "SHORTNAME"));
						var colMinStep = reader.Fields.IndexOf(reader.Fields.First(f => f.Name == "MINSTEP"));
						var colStepPrice = reader.Fields.IndexOf(reader.Fields.First(f => f.Name == "STEPPRICE"));
					
						var colMinLot = isFirstType
							? reader.Fields.IndexOf(reader.Fields.First(f => f.Name == "LOTSIZE"))
							: -1;

						for (var i = 0; i < reader.RecordCount; i++)
						{
							var record = reader.NextRecord();

							// Rows with no MINSTEP value are skipped, so no instrument is
							// created from them.
							if (record[colMinStep] == null) continue;

							var code = ((string) record[colShortName]).Trim();

							var securityId = code + "@RTS";

							var name = ((string) record[colInstrId]).Trim();

							// Stored securities take precedence: a new Security is created and
							// saved only when LoadById finds none, and the name mapping is updated
							// in both cases.
							var security = SecurityStorage.LoadById(securityId);

							if (security == null)
							{
								security = new Security
								{
									Id = securityId,
									Code = code,
									Name = name,
									Class = string.Empty,
									MinLotSize = isFirstType ? record[colMinLot].To<int>() : 1,
									MinStepPrice = record[colStepPrice].To<double>(),
									MinStepSize = record[colMinStep].To<double>(),
									ExtensionInfo = new Dictionary<object, object>()
								};

								security.Decimals = security.MinStepSize.GetDecimals();
								security.Exchange = Exchange.Rts;
								SecurityStorage.Save(security);
							}

							_securities[name] = security;
						}
					}
				}

				foreach (var filePath in Directory.GetFiles(folder, "deals_*.dbf"))
				{
					if (filePath.Contains("_M_"))
						continue;

					using (var reader = new DBFReader(filePath))
					{
						var colCode = reader.Fields.IndexOf(reader.Fields.First(f => f.Name == "ISIN"));
						var colId = reader.Fields.IndexOf(reader.Fields.First(f => f.Name == "ID_DEAL"));
						var colVolume = reader.Fields.IndexOf(reader.Fields.First(f => f.Name == "VOLUME"));
						var colPrice = reader.Fields.IndexOf(reader.Fields.First(f => f.Name == "PRICE"));
						var colTime = reader.Fields.IndexOf(reader.Fields.First(f => f.Name == "TIME"));
						var colDate = reader.Fields.IndexOf(reader.Fields.First(f => f.Name == "SYSTIME"));

						for (var i = 0; i < reader.RecordCount; i++)
						{
							var record = reader.NextRecord();

							var price = record[colPrice].To<double>();

							// Rows with a zero price produce no trade.
							if (price == 0)
								continue;

							// The time of day from SYSTIME is added to the TIME value. For
							// example, TIME at midnight on 5 March plus SYSTIME 10:31:02 gives
							// 10:31:02 on 5 March.
							var date = (DateTime)record[colTime];
							date = date.Add(record[colDate].To<DateTime>().TimeOfDay);

							var id = record[colId].To<long>();

							var code = ((string)record[colCode]).Trim();

							var security = _securities.TryGetValue(code);

							// A deal whose instrument is known neither to storage nor to the
							// instrument files aborts the whole call, and the trades gathered so
							// far are not returned.
							if (security == null)
								throw new InvalidOperationException("Инструмент {0} id={1} отсутствует в хранилище".Put(code, id));

							var secTrades = trades.SafeAdd(security);
							secTrades.Add(new Trade
							{
								Id = id,
								Volume = record[colVolume].To<int>(),
								Price = price,
								Time = date,
								Security = security
							});
						}
					}
				}
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = currentCulture; // restore backup culture
			}

			return trades;
		}

		/// <summary>
		/// Resolves name under folder and throws if the full path falls outside it, for example an
		/// entry "../x.dbf". The comparison ignores case. The trailing separator added to root
		/// keeps a sibling such as "20100305x" from matching "20100305".
		/// </summary>
		private static string GetLocalPath(string folder, string name)
		{
			var root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);

			if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
				root += Path.DirectorySeparatorChar;

			var path = Path.Combine(folder, name);

			if (!Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase))
				throw new InvalidOperationException("Файл {0} находится вне папки {1}".Put(name, folder));

			return path;
		}
	}
}
