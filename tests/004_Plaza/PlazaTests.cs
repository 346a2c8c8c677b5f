/*
 * Checks the Plaza adapter with no router listening. It covers which scheme files Connect writes,
 * that Save and Load carry settings across, that order-log depth without a licence drops the
 * orders log stream, and that connecting to a closed port reports an error. Each instance makes a
 * temporary folder the current directory, and Dispose restores the old directory before deleting
 * the folder recursively. CreateAdapter routes NewOutMessage into a blocking collection, and
 * Next<T> drains that collection until a message of the wanted type appears.
 */
namespace Tests.Plaza
{
	using System;
	using System.Collections.Concurrent;
	using System.IO;
	using System.Linq;
	using System.Net;
	using System.Threading;

	using Ecng.Common;
	using Ecng.Serialization;

	using StockSharp.Localization;
	using StockSharp.Messages;
	using StockSharp.Plaza;
	using StockSharp.Plaza.Metadata;

	using Xunit;

	/// <summary>
	/// Offline jobs of the Plaza adapter. Each test runs in its own scratch folder, where the
	/// gateway libraries write their files; the router address is a loopback port nobody listens on.
	/// </summary>
	public class PlazaTests : IDisposable
	{
		/// <summary>
		/// This is captured during field initialisation, before the constructor changes the
		/// process-wide current directory.
		/// </summary>
		private readonly string _oldFolder = Directory.GetCurrentDirectory();
		private readonly string _folder = Directory.CreateTempSubdirectory("plaza").FullName;

		public PlazaTests()
		{
			Directory.SetCurrentDirectory(_folder);
		}

		public void Dispose()
		{
			Directory.SetCurrentDirectory(_oldFolder);
			Directory.Delete(_folder, true);
		}

		private static EndPoint ClosedPort()
		{
			return new IPEndPoint(IPAddress.Loopback, Loopback.FreePort());
		}

		private PlazaMessageAdapter CreateAdapter(BlockingCollection<Message> messages)
		{
			// The ConfigPath sits inside the test's temporary folder, so the scheme files written
			// here are deleted along with it.
			var adapter = new PlazaMessageAdapter(new MillisecondIncrementalIdGenerator()) { Address = ClosedPort(), ConfigPath = Path.Combine(_folder, "ini") };
			adapter.NewOutMessage += messages.Add;
			return adapter;
		}

		private static T Next<T>(BlockingCollection<Message> messages)
			where T : Message
		{
			// Messages of other types are discarded. The 20 second limit applies to each take, so
			// the whole wait can run longer while unrelated messages keep arriving.
			while (messages.TryTake(out var message, TimeSpan.FromSeconds(20)))
			{
				if (message is T result)
					return result;
			}

			// The type name in the exception tells which message never came.
			throw new TimeoutException(typeof(T).Name);
		}

		[Fact]
		public void ConnectWritesSchemeFilesOfTheSelectedTables()
		{
			var messages = new BlockingCollection<Message>();
			using var adapter = CreateAdapter(messages);
			adapter.TableRegistry.SyncTables(new[] { adapter.TableRegistry.SessionContentsFuture.Id, adapter.TableRegistry.TradeFuture.Id, adapter.TableRegistry.OrdersLogFuture.Id });

			adapter.SendInMessage(new ConnectMessage());
			Next<ConnectMessage>(messages);

			// Only two files are expected: the trade and orders log tables both go into
			// FUTTRADE_REPL.ini, and session contents goes into FUTINFO_REPL.ini.
			var files = Directory.GetFiles(adapter.ConfigPath).Select(Path.GetFileName).OrderBy(f => f);
			Assert.Equal(new[] { "FUTINFO_REPL.ini", "FUTTRADE_REPL.ini" }, files);

			var trade = File.ReadAllLines(Path.Combine(adapter.ConfigPath, "FUTTRADE_REPL.ini"));
			Assert.Contains("Tables = " + adapter.TableRegistry.TradeFuture.Name, trade);
			Assert.Contains("Tables = " + adapter.TableRegistry.OrdersLogFuture.Name, trade);

			var info = File.ReadAllLines(Path.Combine(adapter.ConfigPath, "FUTINFO_REPL.ini"));
			var columns = adapter.TableRegistry.SessionContentsFuture.Columns;
			// Each tab-indented line is one column written as name and type. The counts must
			// match, so there are no extra or missing columns.
			Assert.Equal(columns.Count, info.Count(l => l.StartsWith('\t')));
			Assert.All(columns, c => Assert.Contains("\t{0} {1}".Put(c.Name, c.PlazaType), info));
		}

		[Fact]
		public void SaveAndLoadRoundTrip()
		{
			var messages = new BlockingCollection<Message>();
			using var source = CreateAdapter(messages);
			var registry = source.TableRegistry;

			source.AppName = "app";
			source.Login = "login";
			source.PollTimeOut = TimeSpan.FromMilliseconds(25);
			source.ThreadCount = 3;
			source.OnlySystemTrades = false;
			source.TableRegistry.SyncTables(new[] { registry.Session.Id, registry.Aggregation20Future.Id, registry.TradeFuture.Id });
			// Grouping is keyed by stream objects, which differ between adapters, so the
			// comparison below goes by stream name.
			source.ConnectionGroupping[registry.StreamRegistry.TradeFuture] = 7;
			registry.StreamRegistry.IsFastRepl = true;

			var storage = new SettingsStorage();
			source.Save(storage);

			using var target = CreateAdapter(messages);
			target.Load(storage);

			Assert.Equal(source.Address, target.Address);
			Assert.Equal("app", target.AppName);
			Assert.Equal("login", target.Login);
			Assert.Equal(source.PollTimeOut, target.PollTimeOut);
			Assert.Equal(3, target.ThreadCount);
			Assert.False(target.OnlySystemTrades);
			// The table ids must come back in the same order.
			Assert.Equal(source.Tables.Select(t => t.Id), target.Tables.Select(t => t.Id));
			Assert.True(target.TableRegistry.StreamRegistry.IsFastRepl);
			Assert.Equal(source.ConnectionGroupping.ToDictionary(p => p.Key.Name, p => p.Value), target.ConnectionGroupping.ToDictionary(p => p.Key.Name, p => p.Value));

			var again = new SettingsStorage();
			target.Save(again);
			// Saving the loaded adapter must produce the same set of keys as the first save.
			Assert.Equal(storage.Keys.OrderBy(k => k), again.Keys.OrderBy(k => k));
		}

		[Fact]
		public void ConnectWithoutLicenceDropsTheOrdersLogStream()
		{
			var messages = new BlockingCollection<Message>();
			using var adapter = CreateAdapter(messages);
			// Building depth from the orders log needs a licence, and none can be obtained here.
			adapter.CreateDepthFromOrdersLog = true;

			adapter.SendInMessage(new ConnectMessage());

			// GetConsumingEnumerable blocks until two messages have arrived, and the licence error
			// must be one of the first two.
			Assert.Contains(messages.GetConsumingEnumerable().Take(2), m => m is ErrorMessage e && e.Error.Message == LocalizedStrings.CannotGetLicense);
			Assert.DoesNotContain(adapter.TableRegistry.StreamRegistry.OrdersLog, adapter.StreamManager.Streams);
			Assert.Contains(adapter.TableRegistry.StreamRegistry.InfoFuture, adapter.StreamManager.Streams);
			Assert.False(File.Exists(Path.Combine(adapter.ConfigPath, "ORDERLOG_REPL.ini")));
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void ConnectToClosedGatewayReportsTheError(bool isCGate)
		{
			// Runs once for the COM gateway and once for CGate.
			using var trader = new PlazaTrader { IsCGate = isCGate, ConfigPath = Path.Combine(_folder, "ini") };
			trader.Address = ClosedPort();
			// CGate reads the router address from CGATE_ROUTER, so it points at the same closed
			// port.
			Environment.SetEnvironmentVariable("CGATE_ROUTER", trader.Address.ToString());
			var errors = new BlockingCollection<Exception>();
			var connected = 0;
			trader.ConnectionError += errors.Add;
			trader.Connected += () => connected++;

			trader.Connect();

			// One error must arrive within 20 seconds, and Connected must never fire.
			Assert.True(errors.TryTake(out var error, TimeSpan.FromSeconds(20)));
			Assert.NotNull(error);
			Assert.Equal(0, connected);
			Assert.False(trader.StreamManager.IsConnected());
			Environment.SetEnvironmentVariable("CGATE_ROUTER", null);
		}
	}
}
