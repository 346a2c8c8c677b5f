// Stand-in for the QUIK terminal's Lua FIX server: the FIX 4.4 acceptor with its two sessions on one loopback port.
namespace QuikTerminal
{
	using System;
	using System.Collections.Generic;
	using System.IO;

	using QuickFix;
	using QuickFix.Logger;
	using QuickFix.Store;

	/// <summary>
	/// Serves the market-data session (StockSharpMD) and the transaction session (StockSharpTS) on 127.0.0.1.
	/// </summary>
	public sealed class QuikTerminalHost : IDisposable
	{
		private readonly string _dataFile;
		private FixApplication _application;
		private ThreadedSocketAcceptor _acceptor;

		public QuikTerminalHost(int port, string dataFile = null)
		{
			Port = port;
			_dataFile = dataFile ?? Path.Combine(Folder, "securities.csv");
		}

		public int Port { get; }

		private static string Folder => Path.GetDirectoryName(typeof(QuikTerminalHost).Assembly.Location);

		public void Start()
		{
			if (_acceptor != null)
				return;

			var instruments = new List<Instrument>();
			var accounts = new List<Account>();
			DataFile.Load(_dataFile, instruments, accounts);

			var config = string.Join(Environment.NewLine,
				"[DEFAULT]",
				"ConnectionType=acceptor",
				"SocketAcceptHost=127.0.0.1",
				"SocketAcceptPort=" + Port,
				"BeginString=FIX.4.4",
				"StartTime=00:00:00",
				"EndTime=00:00:00",
				"UseDataDictionary=Y",
				"DataDictionary=" + Path.Combine(Folder, "FIX44.xml"),
				"ValidateUserDefinedFields=N",
				"ValidateFieldsOutOfOrder=N",
				"AllowUnknownMsgFields=Y",
				"ResetOnLogon=Y",
				"ResetOnLogout=Y",
				"ResetOnDisconnect=Y",
				"[SESSION]",
				"SenderCompID=" + FixApplication.MarketDataCompId,
				"TargetCompID=quik",
				"[SESSION]",
				"SenderCompID=" + FixApplication.TransactionCompId,
				"TargetCompID=quik");

			_application = new FixApplication(instruments, accounts);
			_acceptor = new ThreadedSocketAcceptor(_application, new MemoryStoreFactory(), new SessionSettings(new StringReader(config)), (ILogFactory)null, null);
			_acceptor.Start();
			_application.StartFeed();
		}

		public void Stop()
		{
			if (_acceptor == null)
				return;

			_application.StopFeed();
			_acceptor.Stop(true);
			_acceptor.Dispose();
			_acceptor = null;
			_application = null;
		}

		public void Dispose()
		{
			Stop();
		}
	}
}
