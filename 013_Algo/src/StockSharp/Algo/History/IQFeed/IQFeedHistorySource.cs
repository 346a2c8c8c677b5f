namespace StockSharp.Algo.History.IQFeed
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using System.Net;

	using Ecng.Collections;
	using Ecng.Common;
	using Ecng.Net;
	using Ecng.Serialization;

	using Ionic.Zip;

	using StockSharp.BusinessEntities;
	using StockSharp.Algo.Storages;

	/// <summary>
	/// Source of historical data with IQFeed support.
	/// </summary>
	public class IQFeedHistorySource : BaseHistorySource
	{
		/// <summary>
		/// A single builder accumulates quotes for every depth security. GetMarketDepths is read
		/// once per message batch.
		/// </summary>
		private readonly IQFeedMarketDepthBuilder _depthBuilder = new IQFeedMarketDepthBuilder();
		private readonly CachedSynchronizedDictionary<string, Security> _marketDepthRegistredSecurities = new CachedSynchronizedDictionary<string, Security>();
		private readonly CachedSynchronizedDictionary<string, Security> _tradesRegistredSecurities = new CachedSynchronizedDictionary<string, Security>();
		private IQFeedWrapper _marketDepthSocket;
		private IQFeedWrapper _tradesSocket;

		/// <summary>
		/// Initializes a new instance of the <see cref="IQFeedHistorySource"/>.
		/// </summary>
		/// <param name="securityStorage">The securities' meta info source.</param>
		/// <param name="registry">The storage of settings.</param>
		public IQFeedHistorySource(ISecurityStorage securityStorage, IEntityRegistry registry)
			: base(securityStorage)
		{
			if (registry == null)
				throw new ArgumentNullException("registry");

			Registry = registry;
		}

		private IPEndPoint _level1Address = IQFeedAddresses.DefaultLevel1Address;
		/// <summary>
		/// IP-address of Level1-feed window.
		/// </summary>
		public IPEndPoint Level1Address
		{
			get { return _level1Address; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");

				_level1Address = value;
			}
		}

		private IPEndPoint _level2Address = IQFeedAddresses.DefaultLevel2Address;
		/// <summary>
		/// IP-address of Level2-feed window.
		/// </summary>
		public IPEndPoint Level2Address
		{
			get { return _level2Address; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");

				_level2Address = value;
			}
		}

		private IPEndPoint _lookupAddress = IQFeedAddresses.DefaultLookupAddress;
		/// <summary>
		/// IP-address of lookup window.
		/// </summary>
		public IPEndPoint LookupAddress
		{
			get { return _lookupAddress; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");

				_lookupAddress = value;
			}
		}

		private IPEndPoint _adminAddress = IQFeedAddresses.DefaultAdminAddress;
		/// <summary>
		/// IP-address of administrative window.
		/// </summary>
		public IPEndPoint AdminAddress
		{
			get { return _adminAddress; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");

				_adminAddress = value;
			}
		}

        private bool _isDownloadSecurityFromApi;
        /// <summary>
        /// Gets or sets a value indicating whether to download securities from API instead of pre-downloaded. The default is disabled.
        /// </summary>
        public bool IsDownloadSecurityFromApi
        {
            get { return _isDownloadSecurityFromApi; }
            set { _isDownloadSecurityFromApi = value; }
        }

		public IEntityRegistry Registry { get; private set; }
		/// <summary>
		/// All pre-registered securities to get trades. Trades are not subscribed, just pairs code@board are stored.
		/// </summary>
		public IEnumerable<Security> RegisteredTrades
		{
			get { return _tradesRegistredSecurities.CachedValues; }
		}

		/// <summary>
		/// All pre-registered securities to get market depths. Market depths are not subscribed, just pairs code@board are stored.
		/// </summary>
		public IEnumerable<Security> RegisteredMarketDepths
		{
			get { return _marketDepthRegistredSecurities.CachedValues; }
		}

		/// <summary>
		/// New trades event.
		/// </summary>
		public event Action<IEnumerable<Trade>> NewTrades;

		/// <summary>
		/// Market depths changed event.
		/// </summary>
		public event Action<IEnumerable<MarketDepth>> MarketDepthsChanged;

		/// <summary>
		/// On-error event.
		/// </summary>
		public event Action<Exception> Error;

		private void RaiseError(Exception error)
		{
			Error.SafeInvoke(error);
		}

ExchangeBoard GetBoard(string code, string engName)
{
    if (code == null)
        throw new ArgumentNullException("code");

    if (engName == null)
        engName = code;

    // The registry is checked first. A board is built and persisted only when the registry does
    // not have it.
    var board = Registry.ExchangeBoards.ReadById(code);

    if (board == null)
    {
        board = ExchangeBoard.GetBoard(code, id => new ExchangeBoard
        {
            Code = code,
            Exchange = new Exchange
            {
                Name = code,
                EngName = engName,
                RusName = engName,
                TimeZoneInfo = TimeZoneInfo.Utc
            }
        });
            
        // ExchangeBoard.GetBoard can return an already known board whose exchange names are unset,
        // so the names are filled in here.
        if (board.Exchange.RusName == null)
            board.Exchange.RusName = engName;

        if (board.Exchange.EngName == null)
            board.Exchange.EngName = engName;

        // The exchange is saved before the board that refers to it.
        Registry.Exchanges.Save(board.Exchange);
        Registry.ExchangeBoards.Save(board);
    }

    return board;
}

		private static SecurityTypes GetType(string marketType)
		{
			switch (marketType)
			{
				case "FOREX":
				case "CMDTY":
				case "METALS":
					return SecurityTypes.Currency;
				case "INDEXCBOE":
				case "INDEXCME":
				case "INDEXGENERIC":
                    return SecurityTypes.Index;
				case "OPTIONS":
					return SecurityTypes.Option;
				case "INDEXCBOT":
				case "INDEXSP":
					return SecurityTypes.Index;
				case "PINK":
				case "OTCBB":
					return SecurityTypes.Stock;
				case "BULLETIN":
					return SecurityTypes.Stock;
				default:
					throw new ArgumentException("Unknown security type: {0}".Put(marketType));
			}
		}

		#region Securities

		/// <summary>
		/// Get new securities, that were uploaded from last getting by given type.
		/// </summary>
		/// <param name="types">Security types. If value is <see langword="null" />, securities are searched fully.</param>
		/// <returns>New securities.</returns>
		public IEnumerable<Security> GetNewSecurities(SecurityTypes[] types = null)
		{
			var securities = new List<Security>();
			var newSecurities = new List<Security>();

			if (IsDownloadSecurityFromApi)
			{
				var lookup = new IQFeedWrapper(LookupAddress);

				var bySymbol = new Dictionary<string, Security>();

				var markets = IQFeedWrapperHelper.GetItems<IQFeedMarket, IQFeedMarket>(lookup, l => l.RequestListedMarkets(), m => m).ToDictionary(m => m.Id);

				// GetType throws on any short name it does not map, so one unknown security type
				// aborts the API download before any symbols are requested.
				var marketTypes = IQFeedWrapperHelper.GetItems<IQFeedSecurityType, IQFeedSecurityType>(lookup, l => l.RequestSecurityTypes(), t => t).ToDictionary(t => t.Id, t => GetType(t.ShortName));

				// The filter holds security type ids as invariant-culture strings. When types is
				// null, every known type id is sent.
				var filter = (types != null ? marketTypes.Where(p => types.Contains(p.Value)) : marketTypes)
					.Select(p => p.Key.ToString(CultureInfo.InvariantCulture))
					.ToArray();

				IQFeedWrapperHelper.ProcessItems<IQFeedSymbol>(lookup,
					l =>
					{
						// This issues 26 requests, one for each initial letter from A to Z. Only
						// symbols beginning with those letters are matched.
						for (var i = 'A'; i <= 'Z'; i++)
							l.RequestSymbols(IQFeedSearchField.Symbol, i.ToString(CultureInfo.InvariantCulture), IQFeedFilterType.SecurityType, filter);
					},
					ticker =>
					{
						// Each letter is a separate request, so the same symbol can arrive more
						// than once. Only the first occurrence is kept, and later copies are
						// ignored.
						if (bySymbol.ContainsKey(ticker.Symbol))
							return;

						// A ticker whose market id was absent from the listed markets makes this
						// indexer throw, which ends the whole download.
						var market = markets[ticker.MarketId];

						var exchangeBoard = GetBoard(market.ShortName, market.LongName);

						var security = new Security
						{
							Code = ticker.Symbol,
							Name = ticker.Description,
							Class = string.Empty,
							Board = exchangeBoard,
							Type = marketTypes[ticker.SecurityTypeId],
							ExtensionInfo = new Dictionary<object, object>()
						};

						SetExtendedData(security);
						bySymbol.Add(security.Code, security);
					});

				securities.AddRange(bySymbol.Values);
			}
			else
			{
				// The archive download can take up to three minutes, and gzip or deflate responses
				// are decompressed.
				using (var client = new WebClientEx { Timeout = TimeSpan.FromMinutes(3), DecompressionMethods = DecompressionMethods.GZip | DecompressionMethods.Deflate })
				{
					var data = client.DownloadData("http://www.dtniq.com/product/mktsymbols_v2.zip");
					using (var zip = ZipFile.Read(new System.IO.MemoryStream(data)))
					{
						var entry = zip["mktsymbols_v2.txt"];
						// Skip(1) drops the header row. Column 0 is the code, 1 the name, 2 the
						// board, and 4 the market type. GetType throws on an unmapped type, and
						// this happens even while filtering.
						securities.AddRange(entry.OpenReader().ReadLines()
							.Skip(1)
							.Select(l => l.Split('\t'))
							.Where(fields => types == null || types.Contains(GetType(fields[4])))
							.Select(fields =>
							{
								var security = new Security
								{
									Code = fields[0],
									Name = fields[1],
									Class = string.Empty,
									Board = GetBoard(fields[2], fields[2]),
									Type = GetType(fields[4]),
									ExtensionInfo = new Dictionary<object, object>()
								};

								SetExtendedData(security);
								return security;
							})
							.ToArray());
					}
				}
			}

			// A security counts as new only when storage has nothing under its id. Every
			// downloaded security is saved, whether it is new or not.
			foreach (var security in securities)
			{
				var historySecurity = SecurityStorage.LoadBy("Id", security.Id);

				if (historySecurity == null)
					newSecurities.Add(security);

				SecurityStorage.Save(security);
			}

			return newSecurities;
		}

		private void SetExtendedData(Security security)
		{
			if (security == null)
				throw new ArgumentNullException("security");

			// The id depends on code, class and board. Class is always empty here, so two codes on
			// the same board map to the same id.
			security.Id = SecurityIdGenerator.GenerateId(security.Code, security.Class, security.Board);
		}

		#endregion

		#region Ticks and Level2

		/// <summary>
		/// Get tick trades.
		/// </summary>
		/// <param name="security">Security.</param>
		/// <param name="time">The day trades for which should be gotten.</param>
		/// <returns>Tick trades.</returns>
		public IEnumerable<Trade> GetTrades(Security security, DateTime time)
		{
			var symbol = GetIqSymbol(security);
			var trades = new List<Trade>();

			var lookup = new IQFeedWrapper(LookupAddress);

			// The range spans the whole calendar day of time, from midnight to the next midnight.
			// For example, 14:30 on some day requests 00:00 of that day to 00:00 of the following
			// day.
			IQFeedWrapperHelper.ProcessItems<IQFeedTick>(lookup, l => l.RequestTicks(symbol, time.Date, time.Date.AddDays(1)), t => trades.Add(new Trade
			{
				Id = t.Id,
				Security = security,
				Time = t.Time,
				Price = t.Price,
				Volume = t.Size,
			}));

			return trades;
		}

		/// <summary>
		/// Pre-register security to trades. Trades are not subscribed, just pair code@board is stored.
		/// </summary>
		/// <param name="security">The instrument by which the trades candles should be built.</param>
		public void RegisterTrades(Security security)
		{
			var code = GetIqSymbol(security);

			// Registrations are keyed by the code part of the security id, so securities that
			// share a code share one entry.
			_tradesRegistredSecurities.Add(code, security);

			// One socket is created lazily on the first registration and then shared by every
			// security registered for trades.
			if (_tradesSocket == null)
			{
				_tradesSocket = new IQFeedWrapper(Level1Address);
				_tradesSocket.NewMessages += messages =>
				{
					if (messages == null)
						throw new ArgumentNullException("messages");

					var trades = messages.OfType<IQFeedTradeMessage>().Select(t => new Trade
					{
						Id = t.Id,
						Security = _tradesRegistredSecurities[t.Symbol],
						Time = t.Time,
						Price = t.Price,
						Volume = t.Size,
					}).ToArray();

					// Batches containing no trade messages do not raise NewTrades.
					if (trades.Length > 0)
						NewTrades.SafeInvoke(trades);
				};

				_tradesSocket.ProcessingError += RaiseError;
				// On a connection error the same socket is reconnected in place. Watches requested
				// earlier are not re-sent here.
				_tradesSocket.ConnectionError += error =>
				{
					RaiseError(error);
					_tradesSocket.Disconnect();
					_tradesSocket.Connect();
				};

				_tradesSocket.Connect();
				_tradesSocket.Reset();
			}

			_tradesSocket.RequestWatch(code);
		}

		/// <summary>
		/// Delete security from trades registrators.
		/// </summary>
		/// <param name="security">The instrument by which the trades candles should be built.</param>
		public void UnRegisterTrades(Security security)
		{
			var code = GetIqSymbol(security);

			_tradesRegistredSecurities.Remove(code);

			if (_tradesSocket == null)
				return;

			_tradesSocket.Unsubscribe(code);

			// After the last security is removed, the socket is closed and cleared, so the next
			// registration builds a new one.
			if (_tradesRegistredSecurities.Count == 0)
			{
				_tradesSocket.Disconnect();
				_tradesSocket = null;
			}
		}

		/// <summary>
		/// Pre-register security to quotes. Market depths are not subscribed, just pair code@board is stored.
		/// </summary>
		/// <param name="security">The instrument by which the trades candles should be built.</param>
		public void RegisterMarketDepth(Security security)
		{
			var code = GetIqSymbol(security);

			_marketDepthRegistredSecurities.Add(code, security);

			// The depth socket follows the same lazy, shared lifecycle as the trades socket.
			// Unlike trades, it is not Reset after connecting.
			if (_marketDepthSocket == null)
			{
				_marketDepthSocket = new IQFeedWrapper(Level2Address);
				_marketDepthSocket.NewMessages += messages =>
				{
					if (messages == null)
						throw new ArgumentNullException("messages");

					foreach (var message in messages)
					{
						if (message.Type != IQFeedMessageTypes.Quote)
							continue;

						var quote = (IQFeedQuoteMessage)message;
						var quoteSecurity = _marketDepthRegistredSecurities[quote.Symbol];
						_depthBuilder.Update(quoteSecurity, quote);
					}

					// Depths are collected after the whole batch has been applied, so
					// MarketDepthsChanged fires at most once per batch.
					var marketDepths = _depthBuilder.GetMarketDepths();
					if (marketDepths.Length > 0)
						MarketDepthsChanged.SafeInvoke(marketDepths);
				};

				_marketDepthSocket.ProcessingError += RaiseError;
				_marketDepthSocket.ConnectionError += error =>
				{
					RaiseError(error);
					_marketDepthSocket.Disconnect();
					_marketDepthSocket.Connect();
				};

				_marketDepthSocket.Connect();
			}

			_marketDepthSocket.RequestWatch(code);
		}

		/// <summary>
		/// Delete security from quotes registrators.
		/// </summary>
		/// <param name="security">The instrument by which the market depths should be built.</param>
        public void UnRegisterMarketDepth(Security security)
		{
			var code = GetIqSymbol(security);

			_marketDepthRegistredSecurities.Remove(code);

			if (_marketDepthSocket == null)
				return;

			_marketDepthSocket.Unsubscribe(code);

			if (_marketDepthRegistredSecurities.Count == 0)
			{
				_marketDepthSocket.Disconnect();
				_marketDepthSocket = null;
			}
		}

		private string GetIqSymbol(Security security)
		{
			if (security == null)
				throw new ArgumentNullException("security");

			// Item1 of the parsed id is used as the feed symbol. An id with an empty code part is
			// rejected.
			var code = SecurityIdGenerator.GetInfo(security.Id).Item1;
			if (code.IsEmpty())
				throw new ArgumentException("security");
			return code;
		}

		#endregion
	}
}
