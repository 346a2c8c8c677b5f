namespace StockSharp.Quik
{
	using System;
	using System.IO;
	using System.Linq;
	using System.Net;
	using System.Security;

	using Ecng.Common;

	using StockSharp.Algo;
	using StockSharp.Quik.Lua;

	/// <summary>
	/// The connector to a QUIK terminal through its Lua FIX server: a market-data link and a transaction link at one address.
	/// </summary>
	public class QuikTrader : Connector
	{
		/// <summary>
		/// The default address of the terminal's Lua FIX server.
		/// </summary>
		public static readonly EndPoint DefaultLuaAddress = "127.0.0.1:5001".To<EndPoint>();

		/// <summary>
		/// The file in the terminal's folder that names its Lua FIX address (<c>Address=host:port</c>).
		/// </summary>
		public const string LuaFixConfigFile = "lua_fix.ini";

		/// <summary>
		/// Initializes a new instance of the <see cref="QuikTrader"/>.
		/// </summary>
		public QuikTrader()
		{
			MarketDataAdapter = new LuaFixMarketDataMessageAdapter(TransactionIdGenerator)
			{
				SenderCompId = "quik",
				TargetCompId = "StockSharpMD",
				Dialect = Fix.FixDialects.Quik,
				RequestAllSecurities = true,
			};

			TransactionAdapter = new LuaFixTransactionMessageAdapter(TransactionIdGenerator)
			{
				SenderCompId = "quik",
				TargetCompId = "StockSharpTS",
				Dialect = Fix.FixDialects.Quik,
			};

			LuaFixServerAddress = DefaultLuaAddress;
			LuaLogin = "quik";
			LuaPassword = "quik".To<SecureString>();

			Adapter.InnerAdapters.Add(MarketDataAdapter);
			Adapter.InnerAdapters.Add(TransactionAdapter);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="QuikTrader"/> for the terminal in the folder.
		/// </summary>
		/// <param name="path">The terminal's folder.</param>
		public QuikTrader(string path)
			: this()
		{
			Path = path;

			var config = path.IsEmpty() ? null : System.IO.Path.Combine(path, LuaFixConfigFile);

			if (config == null || !File.Exists(config))
				return;

			var address = File.ReadAllLines(config)
				.Select(l => l.Split('=', 2))
				.FirstOrDefault(p => p.Length == 2 && p[0].Trim().CompareIgnoreCase("Address"))?[1].Trim();

			if (!address.IsEmpty())
				LuaFixServerAddress = address.To<EndPoint>();
		}

		/// <summary>
		/// The terminal's folder.
		/// </summary>
		public string Path { get; }

		/// <summary>
		/// The securities table; the option fields are filled whenever the terminal's data has them.
		/// </summary>
		public DdeTable SecuritiesTable { get; } = new DdeTable();

		/// <summary>
		/// The market-data link.
		/// </summary>
		public LuaFixMarketDataMessageAdapter MarketDataAdapter { get; }

		/// <summary>
		/// The transaction link.
		/// </summary>
		public LuaFixTransactionMessageAdapter TransactionAdapter { get; }

		/// <summary>
		/// The login of both links.
		/// </summary>
		public string LuaLogin
		{
			get => MarketDataAdapter.Login;
			set => MarketDataAdapter.Login = TransactionAdapter.Login = value;
		}

		/// <summary>
		/// The password of both links.
		/// </summary>
		public SecureString LuaPassword
		{
			get => MarketDataAdapter.Password;
			set => MarketDataAdapter.Password = TransactionAdapter.Password = value;
		}

		/// <summary>
		/// The address of the terminal's Lua FIX server.
		/// </summary>
		public EndPoint LuaFixServerAddress
		{
			get => MarketDataAdapter.Address;
			set => MarketDataAdapter.Address = TransactionAdapter.Address = value;
		}
	}

	/// <summary>
	/// Helpers for the local QUIK terminal.
	/// </summary>
	public static class QuikTerminal
	{
		/// <summary>
		/// The setting (environment variable) that names the terminal's folder.
		/// </summary>
		public const string PathVariable = "QUIK_PATH";

		/// <summary>
		/// The folder of the local terminal, or an empty string when none is found.
		/// </summary>
		public static string GetDefaultPath()
		{
			var path = Environment.GetEnvironmentVariable(PathVariable);
			return !path.IsEmpty() && Directory.Exists(path) ? path : string.Empty;
		}
	}
}
