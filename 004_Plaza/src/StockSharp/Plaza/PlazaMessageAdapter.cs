/*
 * Connects StockSharp messages to Plaza II replication tables in both directions. Commands that
 * come in go through OnSendInMessage. Order commands become Transaction objects that
 * TransactionHelper fills in and the TransactionManager sends; its replies come back through
 * TransactionManagerProcessResponse as execution messages. Data goes the other way:
 * PlazaStreamManager starts streams for the selected tables, and each table's Inserted event calls
 * a handler that turns the record into security, level1, trade, order, portfolio or position
 * messages. Futures and option data use a native (isin id, session id) pair. Under one lock,
 * session records and session contents records announce each pair once and release messages that
 * were held until their security became known.
 */
namespace StockSharp.Plaza
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Net;
	using System.Security;

	using Ecng.Common;
	using Ecng.Collections;
	using Ecng.ComponentModel;
	using Ecng.Interop;
	using Ecng.Localization;
	using Ecng.Serialization;
	using Ecng.Xaml;

	using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

	using StockSharp.Localization;
	using StockSharp.Logging;
	using StockSharp.Messages;
	using StockSharp.Plaza.Metadata;
	using StockSharp.Algo;
	using StockSharp.BusinessEntities;
	using StockSharp.Licensing;

	/// <summary>
	/// The messages adapter of Plaza Markets.
	/// </summary>
	[TargetPlatform(Languages.Russian, Platforms.AnyCPU)]
	[DisplayName("Plaza II")]
	[DescriptionLoc(LocalizedStrings.Str1770Key, "Plaza II")]
	[CategoryLoc(LocalizedStrings.RussiaKey)]
	[IconAttribute("Plaza_logo.png")]
	[Doc("http://docs.example/doc/html/7eda6d74-d3b8-4fe5-b6a3-fab60e441daf.htm")]
	public class PlazaMessageAdapter : MessageAdapter
	{
		/// <summary>
		/// Values match the integer action column of order log records, read with
		/// record.Get&lt;OrderAction&gt;. Any other value makes OnOrdersLogInserted throw, and
		/// CreateOrderLogItem treats it as Done.
		/// </summary>
		private enum OrderAction
		{
			Canceled = 0,
			Registered = 1,
			Matched = 2,
		}

		/// <summary>
		/// Default value of CGateKey, used as the initial value of _cgateKey.
		/// </summary>
		public const string DemoCGateKey = "11111111";

		/// <summary>
		/// Starts as the loopback address on the default Plaza II port. The Address setter never
		/// lets it become null, which IsValid and ToString rely on.
		/// </summary>
		private EndPoint _address = new IPEndPoint(IPAddress.Loopback, PlazaAddresses.DefaultPlaza2Port);
		private string _appName = "STOCKSHARP";
		private string _cgateKey = DemoCGateKey;
		private TimeSpan _pollTimeOut = TimeSpan.FromMilliseconds(10);
		/// <summary>
		/// Starts as true. Inside this class it is only stored, loaded and saved.
		/// </summary>
		private bool _isControlConnectionLost = true;
		private readonly PlazaConnectionContext _connectionContext;
		/// <summary>
		/// Isin ids of futures whose session contents record has a nonzero multileg type.
		/// OnAggregationInserted drops quotes for these ids, so they never reach the order book
		/// builder.
		/// </summary>
		private readonly SynchronizedSet<int> _multiLegIsins = new SynchronizedSet<int>();
		/// <summary>
		/// Futures session id from the latest Session record. It stays null until the first one
		/// arrives, and until then OnAggregationInserted drops every aggregation record.
		/// </summary>
		private int? _futSessionId;
		/// <summary>
		/// Option session id from the latest Session record. It is read for aggregation tables that
		/// are not single-security-type tables.
		/// </summary>
		private int? _optSessionId;
		/// <summary>
		/// Every futures session id seen since the last reset. A newly described futures isin is
		/// announced once under each of them.
		/// </summary>
		private readonly List<int> _futSessions = new List<int>();
		/// <summary>
		/// Every option session id seen since the last reset, used the same way for option isins.
		/// </summary>
		private readonly List<int> _optSessions = new List<int>();
		/// <summary>
		/// (isin id, session id) pairs already announced through SendOutSecurityMessage.
		/// HashSet.Add returns false for a duplicate, so each pair is announced at most once. It is
		/// used only under _isinSecurities.SyncRoot.
		/// </summary>
		private readonly HashSet<Tuple<int, int>> _readySessions = new HashSet<Tuple<int, int>>();
		/// <summary>
		/// Messages waiting for an isin's security id, each with the initializer that fills in that
		/// id. ProcessIsinRequest queues them and ProcessSessionContents drains them, both under
		/// _isinSecurities.SyncRoot.
		/// </summary>
		private readonly Dictionary<int, List<Tuple<Message, Action<Message, SecurityId>>>> _isinRequests = new Dictionary<int, List<Tuple<Message, Action<Message, SecurityId>>>>();
		/// <summary>
		/// Isin id mapped to the security type and security id built from its session contents
		/// record. The lock on this dictionary also guards the session lists, _readySessions and
		/// _isinRequests.
		/// </summary>
		private readonly SynchronizedDictionary<int, Tuple<SecurityTypes, SecurityId>> _isinSecurities = new SynchronizedDictionary<int, Tuple<SecurityTypes, SecurityId>>();
		/// <summary>
		/// Real variation margin per client code and then per isin id. OnVarMarginInserted sums it
		/// to report one total per client.
		/// </summary>
		private readonly SynchronizedDictionary<string, SynchronizedDictionary<int, decimal>> _varMargins = new SynchronizedDictionary<string, SynchronizedDictionary<int, decimal>>();
		/// <summary>
		/// Intersession variation margin per client code, taken from portfolio records and added to
		/// the per-isin sum.
		/// </summary>
		private readonly SynchronizedDictionary<string, decimal> _varInters = new SynchronizedDictionary<string, decimal>();
		private readonly OrderBookBuilder _orderBookBuilder;
		private readonly PlazaTableRegistry _tableRegistry;
		/// <summary>
		/// Together with _createDepthFromOrdersLog, this flag decides whether the anonymous orders
		/// log stays selected: the table is removed only when both flags are false.
		/// </summary>
		private bool _createTradesFromOrdersLog;
		private bool _createDepthFromOrdersLog;
		private readonly PlazaStreamManager _streamManager;
		private readonly TransactionManager _transactionManager;
		private bool _isCGate;
		private string _login;
		private SecureString _password;
		private bool _useLocalProtocol;
		private string _apiPath;
		private bool _onlySystemTrades;
		private TimeSpan _transactionTimeOut;
		private string _brokerCode;

		/// <summary>
		/// Initializes a new instance of the <see cref="PlazaMessageAdapter"/>.
		/// </summary>
		/// <param name="transactionIdGenerator">Transaction id generator.</param>
		public PlazaMessageAdapter(IdGenerator transactionIdGenerator)
			: base(transactionIdGenerator)
		{
			// The connection context is built first because the transaction manager and the stream
			// manager both receive it. Its errors go out as error messages.
			_connectionContext = new PlazaConnectionContext(this);
			_connectionContext.Error += SendOutError;

			// Advertises market data and the transactional message set, then removes order status
			// and portfolio lookup, which OnSendInMessage does not handle.
			this.AddSupportedMessage(MessageTypes.MarketData);
			this.AddTransactionalSupport();
			this.RemoveSupportedMessage(MessageTypes.OrderStatus);
			this.RemoveSupportedMessage(MessageTypes.PortfolioLookup);

			TransactionTimeOut = TimeSpan.FromSeconds(5);
			// The manager sends its output through SendOutMessage and reports each
			// request/response pair through ProcessResponse.
			_transactionManager = new TransactionManager(this, _connectionContext, SendOutMessage);
			_transactionManager.ProcessResponse += TransactionManagerProcessResponse;

			LookupTimeOut = TimeSpan.FromSeconds(30);

			OnlySystemTrades = true;

			// The registry must exist before the default depth tables are set, because Tables
			// reads TableRegistry.SelectedTables.
			_tableRegistry = new PlazaTableRegistry();

			// Both setters add the 5-level aggregation tables to the selected tables, so a new
			// adapter subscribes to these books unless the settings change them.
			DefaultFutureDepthTable = TableRegistry.Aggregation5Future;
			DefaultOptionDepthTable = TableRegistry.Aggregation5Option;

			// The builder and the event handlers both bind to this single registry, which is why
			// the TableRegistry setter refuses any replacement.
			_orderBookBuilder = new OrderBookBuilder(TableRegistry);
			AddTableRegistryHandlers(TableRegistry);

			// Built last because GetConnectionGroups reads TableRegistry.StreamRegistry.
			_streamManager = new PlazaStreamManager(GetConnectionGroups(), _connectionContext, SendOutMessage);
		}

		/// <summary>
		/// The address of server to be connected.
		/// By default it is equal to  <see cref="IPAddress.Loopback"/> (value is '127.0.0.1').
		/// </summary>
		[CategoryLoc(LocalizedStrings.Str174Key)]
		[DisplayNameLoc(LocalizedStrings.ServerAddressKey)]
		[DescriptionLoc(LocalizedStrings.Str2594Key)]
		[PropertyOrder(0)]
		public EndPoint Address
		{
			get { return _address; }
			set
			{
				// Null is rejected here, so IsValid's null check and the Address.To<string>()
				// calls in Save and ToString do not fail on a missing endpoint.
				if (value == null)
					throw new ArgumentNullException("value");

				_address = value;
			}
		}

		/// <summary>
		/// Application name.
		/// It is necessary for the usage of different local cgate instances.
		/// </summary>
		[CategoryLoc(LocalizedStrings.Str174Key)]
		[DisplayNameLoc(LocalizedStrings.Str2595Key)]
		[DescriptionLoc(LocalizedStrings.Str2596Key)]
		[PropertyOrder(1)]
		public string AppName
		{
			get { return _appName; }
			set
			{
				// IsEmpty covers both null and the empty string, and both are rejected with
				// ArgumentNullException.
				if (value.IsEmpty())
					throw new ArgumentNullException("value");

				_appName = value;
			}
		}

		/// <summary>
		///  To use CGate.
		/// </summary>
		[CategoryLoc(LocalizedStrings.Str174Key)]
		[DisplayNameLoc(LocalizedStrings.UseCGateKey)]
		[DescriptionLoc(LocalizedStrings.Str2598Key)]
		[PropertyOrder(2)]
		public bool IsCGate
		{
			get { return _isCGate; }
			set { _isCGate = value; }
		}

		/// <summary>
		/// Key to access the cgate (it is given by Plaza).
		/// </summary>
		[CategoryLoc(LocalizedStrings.Str174Key)]
		[DisplayNameLoc(LocalizedStrings.CGateIdKey)]
		[DescriptionLoc(LocalizedStrings.Str2600Key)]
		[PropertyOrder(3)]
		public string CGateKey
		{
			get { return _cgateKey; }
			set { _cgateKey = value; }
		}

		/// <summary>
		/// To login.
		/// </summary>
		[CategoryLoc(LocalizedStrings.Str174Key)]
		[DisplayNameLoc(LocalizedStrings.LoginKey)]
		[DescriptionLoc(LocalizedStrings.Str2601Key)]
		[PropertyOrder(4)]
		public string Login
		{
			get { return _login; }
			set { _login = value; }
		}

		/// <summary>
		/// To password.
		/// </summary>
		[CategoryLoc(LocalizedStrings.Str174Key)]
		[DisplayNameLoc(LocalizedStrings.PasswordKey)]
		[DescriptionLoc(LocalizedStrings.Str2602Key)]
		[PropertyOrder(5)]
		public SecureString Password
		{
			get { return _password; }
			set { _password = value; }
		}

		/// <summary>
		/// Data polling period. The default is 10 ms.
		/// </summary>
		[CategoryLoc(LocalizedStrings.Str174Key)]
		[DisplayNameLoc(LocalizedStrings.Str182Key)]
		[DescriptionLoc(LocalizedStrings.Str2603Key)]
		[PropertyOrder(6)]
		public TimeSpan PollTimeOut
		{
			get { return _pollTimeOut; }
			set
			{
				// Only negative spans are rejected; zero is accepted.
				if (value < TimeSpan.Zero)
					throw new ArgumentOutOfRangeException("value", value, LocalizedStrings.Str1291);

				_pollTimeOut = value;
			}
		}

		/// <summary>
		/// Use local cgate protocol.
		/// </summary>
		[CategoryLoc(LocalizedStrings.Str174Key)]
		[DisplayNameLoc(LocalizedStrings.Str2604Key)]
		[DescriptionLoc(LocalizedStrings.Str2605Key)]
		[PropertyOrder(7)]
		public bool UseLocalProtocol
		{
			get { return _useLocalProtocol; }
			set { _useLocalProtocol = value; }
		}

		/// <summary>
		/// It is to allow application to handle control connection states.
		/// </summary>
		[CategoryLoc(LocalizedStrings.Str2593Key)]
		[DisplayNameLoc(LocalizedStrings.Str180Key)]
		[DescriptionLoc(LocalizedStrings.IsControlConnectionLostKey)]
		[PropertyOrder(8)]
		public bool IsControlConnectionLost
		{
			get { return _isControlConnectionLost; }
			set { _isControlConnectionLost = value; }
		}

		/// <summary>
		/// The path to the folder to the API.
		/// </summary>
		[CategoryLoc(LocalizedStrings.Str2593Key)]
		[DisplayName("API")]
		[DescriptionLoc(LocalizedStrings.Str2624Key)]
		[PropertyOrder(7)]
		[Editor(typeof(FolderBrowserEditor), typeof(FolderBrowserEditor))]
		public string ApiPath
		{
			get { return _apiPath; }
			set { _apiPath = value; }
		}

		/// <summary>
		/// Is the specified <see cref="MessageAdapter" /> can be used.
		/// </summary>
		[Browsable(false)]
		public override bool IsValid
		{
			get
			{
				if (Address == null)
					return false;

				// A login without a password makes the adapter invalid. An empty login is valid
				// whatever the password is.
				if (!Login.IsEmpty() && Password.IsEmpty())
					return false;

				return true;
			}
		}

		/// <summary>
		/// Load settings.
		/// </summary>
		/// <param name="storage">Settings storage.</param>
		public override void Load(SettingsStorage storage)
		{
			// Every value is read without a presence check. ThreadCount is passed straight to the
			// transaction manager.
			IsCGate = storage.GetValue<bool>("IsCGate");
			CGateKey = storage.GetValue<string>("CGateKey");
			Address = storage.GetValue<EndPoint>("Address");
			Login = storage.GetValue<string>("Login");
			Password = storage.GetValue<SecureString>("Password");
			AppName = storage.GetValue<string>("AppName");
			UseLocalProtocol = storage.GetValue<bool>("UseLocalProtocol");
			PollTimeOut = storage.GetValue<TimeSpan>("PollTimeOut");
			IsControlConnectionLost = storage.GetValue<bool>("IsControlConnectionLost");
			ApiPath = storage.GetValue<string>("ApiPath");
			BrokerCode = storage.GetValue<string>("BrokerCode");
			TransactionTimeOut = storage.GetValue<TimeSpan>("TransactionTimeOut");
			ThreadCount = storage.GetValue<int>("ThreadCount");
			OnlySystemTrades = storage.GetValue<bool>("OnlySystemTrades");

			// The table list is applied only when it was saved; otherwise the current selection,
			// such as the constructor's default aggregation tables, is kept.
			var tablesIds = storage.GetValue<string[]>("Tables");
			if (tablesIds != null)
				PlazaTraderHelper.SyncTables(TableRegistry, tablesIds);

			// The fast replication flag lives on the shared stream registry, not on the adapter.
			TableRegistry.StreamRegistry.IsFastRepl = storage.GetValue<bool>("IsFastRepl");

			// The grouping section is optional. When it is absent, the config path, revision path
			// and connection groups keep their current values.
			var groupping = storage.GetValue<SettingsStorage>("Groupping");

			if (groupping != null)
			{
				ConfigPath = groupping.GetValue<string>("ConfigPath");

				foreach (var pair in groupping.GetValue<IDictionary<string, int>>("Items"))
				{
					// Each saved name is matched to a live stream with First, which throws if a
					// saved name matches no stream in AllStreams.
					var stream = TableRegistry.StreamRegistry.AllStreams.First(s => s.Name == pair.Key);
					ConnectionGroupping[stream] = pair.Value;
				}

				// RevisionPath is read only when the key exists, so settings saved without it
				// still load.
				if (groupping.ContainsKey("RevisionPath"))
					RevisionPath = groupping.GetValue<string>("RevisionPath");
			}

			base.Load(storage);
		}

		/// <summary>
		/// Save settings.
		/// </summary>
		/// <param name="storage">Settings storage.</param>
		public override void Save(SettingsStorage storage)
		{
			storage.SetValue("IsCGate", IsCGate);
			storage.SetValue("CGateKey", CGateKey);
			// The endpoint is stored as a string, and Load reads it back through
			// GetValue<EndPoint>.
			storage.SetValue("Address", Address.To<string>());
			storage.SetValue("Login", Login);
			storage.SetValue("Password", Password);
			storage.SetValue("AppName", AppName);
			storage.SetValue("UseLocalProtocol", UseLocalProtocol);
			storage.SetValue("PollTimeOut", PollTimeOut);
			storage.SetValue("IsControlConnectionLost", IsControlConnectionLost);
			storage.SetValue("ApiPath", ApiPath);
			storage.SetValue("BrokerCode", BrokerCode);
			storage.SetValue("TransactionTimeOut", TransactionTimeOut);
			storage.SetValue("ThreadCount", ThreadCount);
			storage.SetValue("OnlySystemTrades", OnlySystemTrades);

			// Tables are saved by id, and Load restores them with PlazaTraderHelper.SyncTables.
			storage.SetValue("Tables", Tables.Select(t => t.Id).ToArray());

			var groupping = new SettingsStorage();
			groupping.SetValue("ConfigPath", ConfigPath);
			groupping.SetValue("RevisionPath", RevisionPath);
			// Groups are saved by stream name, the key that Load matches against AllStreams.
			groupping.SetValue("Items", ConnectionGroupping
				.ToDictionary(p => p.Key.Name, p => p.Value)
			);
			storage.SetValue("Groupping", groupping);

			storage.SetValue("IsFastRepl", TableRegistry.StreamRegistry.IsFastRepl);

			base.Save(storage);
		}

		/// <summary>
		/// Send message.
		/// </summary>
		/// <param name="message">The message.</param>
		public override void SendOutMessage(Message message)
		{
			// When a connect or disconnect reply carries an error, the transaction connection is
			// closed and the revision state is reset before the message is passed on. This keeps
			// both sides in step after a failed connection.
			var connMsg = message as BaseConnectionMessage;

			if (connMsg != null && connMsg.Error != null)
			{
				_transactionManager.Disconnect();
				StreamManager.ResetRevisionState();
			}

			base.SendOutMessage(message);
		}

		/// <summary>
		/// Send message.
		/// </summary>
		/// <param name="message">Message.</param>
		protected override void OnSendInMessage(Message message)
		{
			switch (message.Type)
			{
				// Each teardown step has its own try block, so a failure in one is reported as an
				// error and the caches are still cleared and the ResetMessage still goes out.
				case MessageTypes.Reset:
				{
					try
					{
						if (_transactionManager.IsConnected())
							_transactionManager.Disconnect();
					}
					catch (Exception ex)
					{
						SendOutError(ex);
					}

					// Clears built books, queued isin requests and known session ids. Later
					// Session records start the session lists again from empty.
					_orderBookBuilder.Reset();
					_isinRequests.Clear();
					_futSessions.Clear();
					_optSessions.Clear();
					
					try
					{
						if (StreamManager.IsConnected())
							StreamManager.ResetRevisionState();
					}
					catch (Exception ex)
					{
						SendOutError(ex);
					}

					SendOutMessage(new ResetMessage());
					break;
				}

				case MessageTypes.Connect:
				{
					// Transaction threads start only while order registration is still a supported
					// message.
					if (this.IsMessageSupported(MessageTypes.OrderRegister))
					{
						_transactionManager.StartThreads();
						_transactionManager.Factory.BrokerCode = BrokerCode;
					}

					// GetStreamTables throws if no table is selected or if more than one
					// aggregation table of one kind is selected, so Connect fails before any
					// stream starts.
					var streamTables = GetStreamTables();

					string error = null;

					// The orders log stream needs a license check. If the check fails, only that
					// stream is dropped and reported, and the other streams still start.
					if (streamTables.ContainsKey(TableRegistry.StreamRegistry.OrdersLog))
						error = LicenseHelper.ValidateLicense("OrderLog", null);

					if (!error.IsEmpty())
					{
						streamTables.Remove(TableRegistry.StreamRegistry.OrdersLog);
						SendOutError(error);
					}

					StreamManager.StartStreams(streamTables);
					break;
				}

				case MessageTypes.Disconnect:
				{
					// Disconnect does not stop the streams here; it closes the transaction
					// connection and resets revision tracking.
					_transactionManager.Disconnect();
					StreamManager.ResetRevisionState();
					break;
				}

				case MessageTypes.Time:
				{
					var timeMessage = (TimeMessage)message;

					// The time request is sent as a transaction built only from its transaction
					// id, converted to int.
					_transactionManager.SendTransaction(new Transaction(timeMessage.TransactionId.To<int>()));
					break;
				}

				case MessageTypes.OrderRegister:
					ProcessOrderRegisterMessage((OrderRegisterMessage)message);
					break;
				case MessageTypes.OrderReplace:
					ProcessOrderReplaceMessage((OrderReplaceMessage)message);
					break;
				case MessageTypes.OrderPairReplace:
					ProcessOrderPairReplaceMessage((OrderPairReplaceMessage)message);
					break;
				case MessageTypes.OrderCancel:
					ProcessCancelOrderMessage((OrderCancelMessage)message);
					break;
				case MessageTypes.OrderGroupCancel:
					ProcessOrderGroupCancelMessage((OrderGroupCancelMessage)message);
					break;

				case MessageTypes.MarketData:
					ProcessMarketDataMessage((MarketDataMessage)message);
					break;

				// Security lookup is accepted and does nothing, because securities arrive by
				// themselves from the session contents and securities tables.
				case MessageTypes.SecurityLookup:
					break;
			}
		}

		/// <summary>
		/// Tables stream data for every instrument, so no per-security subscription is made. A
		/// supported request is answered at once, and other data types are refused.
		/// </summary>
		private void ProcessMarketDataMessage(MarketDataMessage message)
		{
			switch (message.DataType)
			{
				case MarketDataTypes.Level1:
				case MarketDataTypes.MarketDepth:
				case MarketDataTypes.Trades:
				case MarketDataTypes.OrderLog:
				{
					// The reply is a clone whose OriginalTransactionId is the request's id, so the
					// caller can match it to its subscription.
					var clone = (MarketDataMessage)message.Clone();
					clone.OriginalTransactionId = message.TransactionId;
					SendOutMessage(clone);
					break;
				}

				default:
				{
					// Types such as candles or news get a not-supported reply for the same
					// transaction id.
					SendOutMarketDataNotSupported(message.TransactionId);
					break;
				}
			}
		}

		private IDictionary<PlazaStream, PlazaTable[]> GetStreamTables()
		{
			// The lock keeps Tables unchanged while it is checked and grouped.
			lock (Tables.SyncRoot)
			{
				if (Tables.IsEmpty())
					throw new InvalidOperationException(LocalizedStrings.Str2627);

				// At most one futures aggregation table and one options aggregation table may be
				// selected. For example, Aggregation5Future together with Aggregation20Future
				// throws.
				if (Tables.Count(t => TableRegistry.AggregationFutures.Contains(t)) > 1 || Tables.Count(t => TableRegistry.AggregationOptions.Contains(t)) > 1)
					throw new InvalidOperationException(LocalizedStrings.Str2628);

				// Groups the selected tables by stream, giving each stream the array of tables
				// that StartStreams opens on it.
				return Tables.SyncGet(c => c.GroupBy(t => t.GetStream()).ToDictionary(g => g.Key, g => g.ToArray()));
			}
		}

		/// <summary>
		/// Determines whether the connection is alive.
		/// </summary>
		/// <returns>Process execution result.</returns>
		public override bool IsConnectionAlive()
		{
			// Alive only when both the transaction connection and the streams report connected.
			return _transactionManager.IsConnected() && StreamManager.IsConnected();
		}

		/// <summary>
		/// Get a string that represents the current object.
		/// </summary>
		/// <returns>
		/// A string that represents the current object.
		/// </returns>
		/// <filterpriority>2</filterpriority>
		public override string ToString()
		{
			return LocalizedStrings.Str1866Params.Put(Login, Address.To<string>());
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources
		/// </summary>
		protected override void DisposeManaged()
		{
			// Unsubscribes before disposing, so a late response cannot reach the handler during
			// disposal.
			_transactionManager.ProcessResponse -= TransactionManagerProcessResponse;
			_transactionManager.Dispose();

			// Detaches every Inserted, table and stream log handler that the constructor attached.
			RemoveTableRegistryHandlers(TableRegistry);

			if (DefaultFutureDepthTable != null)
				RemoveTableHandlers(DefaultFutureDepthTable);

			if (DefaultOptionDepthTable != null)
				RemoveTableHandlers(DefaultOptionDepthTable);

			// Both managers were built on the connection context, so the context is disposed after
			// them.
			StreamManager.Dispose();

			_connectionContext.Error -= SendOutError;
			_connectionContext.Dispose();

			base.DisposeManaged();
		}

		/// <summary>
		/// Default group number for each stream. Aggregation streams get 0, trades 1, orders log
		/// and orders book 2, index streams 3, and the remaining streams 4 to 6. A stream not
		/// listed here gets no entry; Load can overwrite the numbers and Save persists them by
		/// stream name.
		/// </summary>
		private SynchronizedDictionary<PlazaStream, int> GetConnectionGroups()
		{
			var result = new SynchronizedDictionary<PlazaStream, int>();
			var registry = TableRegistry.StreamRegistry;

			result[registry.Aggregation5Future] = 0;
			result[registry.Aggregation5Option] = 0;
			result[registry.Aggregation20Future] = 0;
			result[registry.Aggregation20Option] = 0;
			result[registry.Aggregation50Future] = 0;
			result[registry.Aggregation50Option] = 0;

			result[registry.TradeFuture] = 1;
			result[registry.TradeOption] = 1;
			result[registry.OrdersLog] = 2;
			result[registry.OrdersBook] = 2;

			result[registry.Index] = 3;
			result[registry.IndexLog] = 3;

			result[registry.McxCommonCurrency] = 4;
			result[registry.McxCommonSpot] = 4;
			result[registry.McxInfoCurrency] = 4;
			result[registry.McxInfoSpot] = 4;

			result[registry.McxTradesCurrency] = 5;
			result[registry.McxTradesSpot] = 5;

			result[registry.McxAggrCurrency] = 6;
			result[registry.McxAggrSpot] = 6;

			return result;
		}

		/// <summary>
		/// API registry.
		/// </summary>
		[CategoryLoc(LocalizedStrings.Str174Key)]
		[DisplayNameLoc(LocalizedStrings.Str2606Key)]
		[DescriptionLoc(LocalizedStrings.Str2607Key)]
		[Editor("StockSharp.Plaza.Xaml.PlazaTableRegistryComboBoxEditor, 004_Plaza.Xaml", "StockSharp.Plaza.Xaml.PlazaTableRegistryComboBoxEditor, 004_Plaza.Xaml")]
		[PropertyOrder(8)]
		public PlazaTableRegistry TableRegistry
		{
			get { return _tableRegistry; }
			// Always throws, because handlers, the book builder and the stream groups are all
			// bound to the registry created in the constructor.
			set { throw new NotSupportedException(); }
		}

		/// <summary>
		/// To build trades from the orders log. The default is <see langword="false" />.
		/// </summary>
		[CategoryLoc(LocalizedStrings.Str2593Key)]
		[PropertyOrder(0)]
		[DisplayNameLoc(LocalizedStrings.Str2613Key)]
		[DescriptionLoc(LocalizedStrings.Str2614Key)]
		public bool CreateTradesFromOrdersLog
		{
			get { return _createTradesFromOrdersLog; }
			set
			{
				// Setting the current value again returns early, so Tables is never touched twice
				// for the same state.
				if (_createTradesFromOrdersLog == value)
					return;
				_createTradesFromOrdersLog = value;

				// Enabling adds the anonymous orders log and drops both trade tables. Disabling
				// removes only the orders log, unless depth building still uses it, and does not
				// restore the trade tables.
				if (value)
				{
					Tables.Add(TableRegistry.AnonymousOrdersLog);
					Tables.Remove(TableRegistry.TradeFuture);
					Tables.Remove(TableRegistry.TradeOption);
				}
				else if (!_createDepthFromOrdersLog)
				{
					Tables.Remove(TableRegistry.AnonymousOrdersLog);
				}
			}
		}

		/// <summary>
		/// To build the depth from orders log. The default is <see langword="false" />.
		/// </summary>
		[CategoryLoc(LocalizedStrings.Str2593Key)]
		[PropertyOrder(1)]
		[DisplayNameLoc(LocalizedStrings.Str2615Key)]
		[DescriptionLoc(LocalizedStrings.Str2616Key)]
		public bool CreateDepthFromOrdersLog
		{
			get { return _createDepthFromOrdersLog; }
			set
			{
				if (_createDepthFromOrdersLog == value)
					return;

				_createDepthFromOrdersLog = value;

				// Enabling adds the orders log and sets both default depth tables to null, which
				// removes every selected aggregation table. Disabling does not bring them back.
				if (value)
				{
					Tables.Add(TableRegistry.AnonymousOrdersLog);
					DefaultFutureDepthTable = null;
					DefaultOptionDepthTable = null;
				}
				else if (!_createTradesFromOrdersLog)
				{
					// Reached only when trades are not built from the orders log either, because
					// that feature still needs the table.
					Tables.Remove(TableRegistry.AnonymousOrdersLog);
				}
			}
		}

		/// <summary>
		/// To receive the trades data only if <see cref="PlazaTradesColumns.NoSystem"/> equals to <see langword="false"/>. The default value is <see langword="true"/>.
		/// </summary>
		[CategoryLoc(LocalizedStrings.Str2593Key)]
		[PropertyOrder(3)]
		[DisplayNameLoc(LocalizedStrings.Str2617Key)]
		[DescriptionLoc(LocalizedStrings.Str2618Key)]
		public bool OnlySystemTrades { get { return _onlySystemTrades; } set { _onlySystemTrades = value; } }

		/// <summary>
		/// The taple to which snapshots for the futures aggregated stream.
		/// </summary>
		[Browsable(false)]
		public PlazaTable DefaultFutureDepthTable
		{
			// No field backs this property. It returns the first selected futures aggregation
			// table, or null when none is selected.
			get { return Tables.FirstOrDefault(_tableRegistry.AggregationFutures.Contains); }
			set
			{
				// Only a futures aggregation table or null is accepted.
				if (value != null && !_tableRegistry.AggregationFutures.Contains(value))
					throw new ArgumentException(LocalizedStrings.Str2625Params.Put(value));

				// The previous table is removed before the new one is added, so at most one
				// futures aggregation table stays selected, as GetStreamTables requires.
				var prev = DefaultFutureDepthTable;

				if (prev == value)
					return;

				if (prev != null)
					Tables.Remove(prev);

				if (value != null)
					Tables.Add(value);
			}
		}

		/// <summary>
		/// The taple to which snapshots for the options aggregated stream.
		/// </summary>
		[Browsable(false)]
		public PlazaTable DefaultOptionDepthTable
		{
			// Returns the first selected options aggregation table, or null when none is selected.
			get { return Tables.FirstOrDefault(_tableRegistry.AggregationOptions.Contains); }
			set
			{
				// Only an options aggregation table or null is accepted.
				if (value != null && !_tableRegistry.AggregationOptions.Contains(value))
					throw new ArgumentException(LocalizedStrings.Str2626Params.Put(value));

				// Same swap as the futures setter: at most one options aggregation table stays
				// selected.
				var prev = DefaultOptionDepthTable;

				if (prev == value)
					return;

				if (prev != null)
					Tables.Remove(prev);

				if (value != null)
					Tables.Add(value);
			}
		}

		/// <summary>
		///	Regulations file path.
		/// </summary>
		[DisplayNameLoc(LocalizedStrings.Str2620Key)]
		[DescriptionLoc(LocalizedStrings.Str2621Key)]
		[PropertyOrder(5)]
		[CategoryLoc(LocalizedStrings.Str2593Key)]
		[Editor(typeof(FolderBrowserEditor), typeof(FolderBrowserEditor))]
		public string ConfigPath { get { return StreamManager.ConfigPath; } set { StreamManager.ConfigPath = value; } }

		/// <summary>
		/// The dictionary connection groupping.
		/// </summary>
		[Browsable(false)]
		public SynchronizedDictionary<PlazaStream, int> ConnectionGroupping { get { return StreamManager.ConnectionGroupping; } }

		/// <summary>
		///  Revision file path.
		/// </summary>
		[DisplayNameLoc(LocalizedStrings.Str2622Key)]
		[DescriptionLoc(LocalizedStrings.Str2623Key)]
		[PropertyOrder(6)]
		[CategoryLoc(LocalizedStrings.Str2593Key)]
		[Editor(typeof(FolderBrowserEditor), typeof(FolderBrowserEditor))]
		public string RevisionPath { get { return StreamManager.RevisionManager.RevisionPath; } set { StreamManager.RevisionManager.RevisionPath = value; } }

		/// <summary>
		/// The streams connections manager.
		/// </summary>
		public PlazaStreamManager StreamManager { get { return _streamManager; } }

		/// <summary>
		/// Tables list.
		/// </summary>
		public ISynchronizedCollection<PlazaTable> Tables
		{
			// This is the registry's selection itself, not a copy. Adding or removing here changes
			// what Connect streams and what Save persists.
			get { return TableRegistry.SelectedTables; }
		}

		/// <summary>
		/// Transaction timeout.
		/// </summary>
		[DisplayNameLoc(LocalizedStrings.Str2608Key)]
		[DescriptionLoc(LocalizedStrings.Str2609Key)]
		[CategoryLoc(LocalizedStrings.Str174Key)]
		[PropertyOrder(9)]
		public TimeSpan TransactionTimeOut
		{
			get { return _transactionTimeOut; }
			set { _transactionTimeOut = value; }
		}

		/// <summary>
		/// The number of threads sending transactions.
		/// </summary>
		[DisplayNameLoc(LocalizedStrings.Str2610Key)]
		[DescriptionLoc(LocalizedStrings.Str2611Key)]
		[CategoryLoc(LocalizedStrings.Str174Key)]
		[PropertyOrder(10)]
		public int ThreadCount
		{
			// Stored in the transaction manager, whose threads start on Connect.
			get { return _transactionManager.ThreadCount; }
			set { _transactionManager.ThreadCount = value; }
		}

		/// <summary>
		/// Broker code.
		/// </summary>
		[CategoryLoc(LocalizedStrings.Str2593Key)]
		[DisplayNameLoc(LocalizedStrings.BrokerKey)]
		[DescriptionLoc(LocalizedStrings.Str2619Key)]
		[PropertyOrder(4)]
		public string BrokerCode
		{
			get { return _brokerCode; }
			set { _brokerCode = value; }
		}

		/// <summary>
		/// The transactions manager.
		/// </summary>
		public TransactionManager TransactionManager
		{
			get { return _transactionManager; }
		}

		/// <summary>
		/// Create a builder of the order book from the orders log.
		/// </summary>
		/// <param name="securityId">Security ID.</param>
		/// <returns>Order book builder.</returns>
		public override IOrderLogMarketDepthBuilder CreateOrderLogMarketDepthBuilder(SecurityId securityId)
		{
			// Books built from the orders log use a builder specific to Plaza for each security.
			return new PlazaOrderLogMarketDepthBuilder(securityId);
		}

		private void AddTableRegistryHandlers(PlazaTableRegistry registry)
		{
			if (registry == null)
				throw new ArgumentNullException("registry");

			// Futures and option variants share a handler when it reads its column set from
			// record.Table.Metadata; otherwise each table gets its own handler.
			registry.CommonFuture.Inserted += OnCommonInserted;
			registry.CommonOption.Inserted += OnCommonInserted;
			registry.SessionContentsFuture.Inserted += OnSessionContentsFutureInserted;
			registry.SessionContentsOption.Inserted += OnSessionContentsOptionInserted;
			registry.Portfolios.Inserted += OnPortfolioInserted;
			registry.Positions.Inserted += OnPositionInserted;
			registry.Aggregation5Option.Inserted += OnAggregationInserted;
			registry.Aggregation5Future.Inserted += OnAggregationInserted;
			registry.Aggregation20Option.Inserted += OnAggregationInserted;
			registry.Aggregation20Future.Inserted += OnAggregationInserted;
			registry.Aggregation50Option.Inserted += OnAggregationInserted;
			registry.Aggregation50Future.Inserted += OnAggregationInserted;
			registry.Session.Inserted += OnSessionInserted;
			registry.TradeFuture.Inserted += OnTradeInserted;
			registry.TradeOption.Inserted += OnTradeInserted;
			registry.UsdOnline.Inserted += OnUsdOnlineInserted;
			registry.OrdersLogFuture.Inserted += OnOrdersLogInserted;
			registry.OrdersLogOption.Inserted += OnOrdersLogInserted;
			registry.Index.Inserted += OnIndexInserted;
			registry.IndexLog.Inserted += OnIndexInserted;
			registry.VarMarginFuture.Inserted += OnVarMarginInserted;
			registry.VarMarginOption.Inserted += OnVarMarginInserted;
			registry.Volatility.Inserted += OnVolatilityInserted;
			registry.AnonymousOrdersLog.Inserted += OnAnonymousOrdersLogInserted;
			registry.AnonymousOrdersBook.Inserted += OnAnonymousOrdersBookInserted;
			registry.AnonymousOrdersBookInfo.Inserted += OnAnonymousOrdersBookInfoInserted;
			registry.AnonymousDeal.Inserted += OnAnonymousDealInserted;
			registry.McxSecuritiesSpot.Inserted += OnMcxSecuritiesSpotInserted;
			registry.McxSecuritiesCurrency.Inserted += OnMcxSecuritiesCurrencyInserted;
			registry.McxCommonSpot.Inserted += OnMcxCommonSpotInserted;
			registry.McxCommonCurrency.Inserted += OnMcxCommonCurrencyInserted;
			registry.McxTradesSpot.Inserted += OnMcxTradesSpotInserted;
			registry.McxTradesCurrency.Inserted += OnMcxTradesCurrencyInserted;
			registry.McxIndexSpot.Inserted += OnMcxIndexInserted;
			registry.McxIndexCurrency.Inserted += OnMcxIndexInserted;
			registry.McxOrderBookSpot.Inserted += OnMcxOrderBookInserted;
			registry.McxOrderBookCurrency.Inserted += OnMcxOrderBookInserted;

			// Only the order book tables get End, Flushed and Cleared handlers, because only their
			// records go into the OrderBookBuilder, which needs those signals to publish or reset
			// books.
			AddTableHandlers(registry.McxOrderBookSpot);
			AddTableHandlers(registry.McxOrderBookCurrency);
			AddTableHandlers(registry.Aggregation5Future);
			AddTableHandlers(registry.Aggregation20Future);
			AddTableHandlers(registry.Aggregation50Future);
			AddTableHandlers(registry.Aggregation5Option);
			AddTableHandlers(registry.Aggregation20Option);
			AddTableHandlers(registry.Aggregation50Option);

			// Each stream's log lines are forwarded to the adapter's info log.
			foreach (var stream in TableRegistry.StreamRegistry.AllStreams)
				stream.AddLog(OnStreamLog);
		}

		private void RemoveTableRegistryHandlers(PlazaTableRegistry registry)
		{
			if (registry == null)
				throw new ArgumentNullException("registry");

			// Must mirror AddTableRegistryHandlers line for line. A handler left attached would
			// keep calling into this adapter after disposal.
			registry.CommonFuture.Inserted -= OnCommonInserted;
			registry.CommonOption.Inserted -= OnCommonInserted;
			registry.SessionContentsFuture.Inserted -= OnSessionContentsFutureInserted;
			registry.SessionContentsOption.Inserted -= OnSessionContentsOptionInserted;
			registry.Portfolios.Inserted -= OnPortfolioInserted;
			registry.Positions.Inserted -= OnPositionInserted;
			registry.Aggregation5Option.Inserted -= OnAggregationInserted;
			registry.Aggregation5Future.Inserted -= OnAggregationInserted;
			registry.Aggregation20Option.Inserted -= OnAggregationInserted;
			registry.Aggregation20Future.Inserted -= OnAggregationInserted;
			registry.Aggregation50Option.Inserted -= OnAggregationInserted;
			registry.Aggregation50Future.Inserted -= OnAggregationInserted;
			registry.Session.Inserted -= OnSessionInserted;
			registry.TradeFuture.Inserted -= OnTradeInserted;
			registry.TradeOption.Inserted -= OnTradeInserted;
			registry.UsdOnline.Inserted -= OnUsdOnlineInserted;
			registry.OrdersLogFuture.Inserted -= OnOrdersLogInserted;
			registry.OrdersLogOption.Inserted -= OnOrdersLogInserted;
			registry.Index.Inserted -= OnIndexInserted;
			registry.IndexLog.Inserted -= OnIndexInserted;
			registry.VarMarginFuture.Inserted -= OnVarMarginInserted;
			registry.VarMarginOption.Inserted -= OnVarMarginInserted;
			registry.Volatility.Inserted -= OnVolatilityInserted;
			registry.AnonymousOrdersLog.Inserted -= OnAnonymousOrdersLogInserted;
			registry.AnonymousOrdersBook.Inserted -= OnAnonymousOrdersBookInserted;
			registry.AnonymousOrdersBookInfo.Inserted -= OnAnonymousOrdersBookInfoInserted;
			registry.AnonymousDeal.Inserted -= OnAnonymousDealInserted;
			registry.McxSecuritiesSpot.Inserted -= OnMcxSecuritiesSpotInserted;
			registry.McxSecuritiesCurrency.Inserted -= OnMcxSecuritiesCurrencyInserted;
			registry.McxCommonSpot.Inserted -= OnMcxCommonSpotInserted;
			registry.McxCommonCurrency.Inserted -= OnMcxCommonCurrencyInserted;
			registry.McxTradesSpot.Inserted -= OnMcxTradesSpotInserted;
			registry.McxTradesCurrency.Inserted -= OnMcxTradesCurrencyInserted;
			registry.McxIndexSpot.Inserted -= OnMcxIndexInserted;
			registry.McxIndexCurrency.Inserted -= OnMcxIndexInserted;
			registry.McxOrderBookSpot.Inserted -= OnMcxOrderBookInserted;
			registry.McxOrderBookCurrency.Inserted -= OnMcxOrderBookInserted;

			RemoveTableHandlers(registry.McxOrderBookSpot);
			RemoveTableHandlers(registry.McxOrderBookCurrency);
			RemoveTableHandlers(registry.Aggregation5Future);
			RemoveTableHandlers(registry.Aggregation20Future);
			RemoveTableHandlers(registry.Aggregation50Future);
			RemoveTableHandlers(registry.Aggregation5Option);
			RemoveTableHandlers(registry.Aggregation20Option);
			RemoveTableHandlers(registry.Aggregation50Option);

			foreach (var stream in TableRegistry.StreamRegistry.AllStreams)
				stream.RemoveLog(OnStreamLog);
		}

		private void OnStreamLog(PlazaStream stream, string message)
		{
			// Uses the lambda overload, so the text is built only when the log line is actually
			// formatted. It holds the stream name and the message.
			this.AddInfoLog(() => StringDecoder.DecodeString(-1919214644).Put(stream.Name, message));
		}

		private void AddTableHandlers(PlazaTable table)
		{
			// Hooks the three events that drive quote publishing: End and Cleared emit changes,
			// and Flushed passes the table to the builder.
			if (table == null)
				throw new ArgumentNullException("table");

			table.End += OnTableEnd;
			table.Flushed += OnTableFlushed;
			table.Cleared += OnTableCleared;
		}

		private void RemoveTableHandlers(PlazaTable table)
		{
			if (table == null)
				throw new ArgumentNullException("table");

			table.Cleared -= OnTableCleared;
			table.Flushed -= OnTableFlushed;
			table.End -= OnTableEnd;
		}

		private static void AddExtensionInfo(IExtendableEntity entity, PlazaRecord record)
		{
			// Returns early when the table has no extension columns, so ExtensionInfo can stay
			// null. OnCommonInserted uses a non-null value as a sign that there is something to
			// send.
			if (record.Table.Columns.GetExtensionColumns().IsEmpty())
				return;

			if (entity.ExtensionInfo == null)
				entity.ExtensionInfo = new Dictionary<object, object>();

			foreach (var column in record.Table.Columns.GetExtensionColumns())
				entity.ExtensionInfo[column.GetPrefix() + StringDecoder.DecodeString(-1919216182) + column.Name] = record.Get<object>(column);
		}

		private void ProcessMcxSecurity(PlazaRecord record, Action<SecurityMessage> initSecurity, Action<Level1ChangeMessage> initLevel1)
		{
			// Shared by the spot and currency securities tables. initSecurity sets the
			// type-specific fields before the security is sent, and initLevel1 adds type-specific
			// level1 fields before the level1 message is sent.
			var columns = (PlazaMcxSecuritiesColumns)record.Table.Metadata;

			var boardCode = record.GetString(columns.SecBoard);
			// The security code is trimmed and the board code is used as read, so ids from this
			// table match those built in ProcessMcxCommon, OnMcxOrderBookInserted and
			// ProcessMcxTrade.
			var secCode = record.GetString(columns.SecCode).Trim();

			var secMsg = new SecurityMessage
			{
				Name = record.GetString(columns.SecName),
				ShortName = record.GetString(columns.ShortName),
				SecurityId = new SecurityId { SecurityCode = secCode, BoardCode = boardCode },
				PriceStep = record.GetDecimal(columns.MinStep),
				Decimals = record.GetByte(columns.Decimals),
				Multiplier = record.GetInt(columns.LotSize),
			};

			initSecurity(secMsg);
			AddExtensionInfo(secMsg, record);
			// The security message goes out before its level1 snapshot.
			SendOutMessage(secMsg);

			// State is found by passing the status string to ParseOrderType and casting the result
			// to int: 0 gives Trading and any other value gives Stopped.
			var level1 = new Level1ChangeMessage
			{
				SecurityId = secMsg.SecurityId,
				ServerTime = CurrentTime.Convert(TimeHelper.Moscow),
			}
			.TryAdd(Level1Fields.PriceStep, record.GetDecimal(columns.MinStep))
			.TryAdd(Level1Fields.ClosePrice, record.GetDecimal(columns.PrevPrice))
			.Add(Level1Fields.State, (int)ConversionExtensions.ParseOrderType(record.GetString(columns.Status)) == 0 ? SecurityStates.Trading : SecurityStates.Stopped);

			initLevel1(level1);
			SendOutMessage(level1);
		}

		private void OnMcxSecuritiesSpotInserted(PlazaRecord record)
		{
			// The column set is read once and captured by both callbacks.
			var columns = (PlazaMcxSecuritiesSpotColumns)record.Table.Metadata;

			ProcessMcxSecurity(record, s =>
			{
				s.SecurityType = SecurityTypes.Stock;
				s.ExpiryDate = record.GetDateTime(columns.MatDate);
			}, l =>
			{
				// Yield and accrued coupon are added only when the table is configured with those
				// columns.
				if (record.Table.Columns.Contains(columns.Yield))
					l.TryAdd(Level1Fields.Yield, record.GetDecimal(columns.Yield));

				if (record.Table.Columns.Contains(columns.AccruedInt))
					l.TryAdd(Level1Fields.AccruedCouponIncome, record.GetDecimal(columns.AccruedInt));
			});
		}

		private void OnMcxSecuritiesCurrencyInserted(PlazaRecord record)
		{
			// Currency records have no extra level1 fields, so an empty callback is passed.
			ProcessMcxSecurity(record, s => s.SecurityType = SecurityTypes.Currency, l => { });
		}

		private void ProcessMcxCommon(PlazaRecord record)
		{
			var columns = (PlazaMcxCommonColumns)record.Table.Metadata;
			var table = record.Table;

			var boardCode = record.GetString(columns.SecBoard);
			var secCode = record.GetString(columns.SecCode).Trim();

			var level1 = new Level1ChangeMessage
			{
				SecurityId = new SecurityId { SecurityCode = secCode, BoardCode = boardCode },
				ServerTime = CurrentTime.Convert(TimeHelper.Moscow),
			};

			// Each field is read only when the table carries its column, so a table set up with
			// fewer columns still produces a partial snapshot without failing.
			if (table.Columns.Contains(columns.Bid))
				level1.TryAdd(Level1Fields.BestBidPrice, record.GetDecimal(columns.Bid));

			// Depth and volume columns are longs and are converted to decimal for level1.
			if (table.Columns.Contains(columns.BidDepth))
				level1.TryAdd(Level1Fields.BestBidVolume, (decimal)record.GetLong(columns.BidDepth));

			if (table.Columns.Contains(columns.BidDepthTotal))
				level1.TryAdd(Level1Fields.BidsVolume, (decimal)record.GetLong(columns.BidDepthTotal));

			if (table.Columns.Contains(columns.BidsNumber))
				level1.TryAdd(Level1Fields.BidsCount, record.GetInt(columns.BidsNumber));

			if (table.Columns.Contains(columns.HighBid))
				level1.TryAdd(Level1Fields.HighBidPrice, record.GetDecimal(columns.HighBid));

			if (table.Columns.Contains(columns.Offer))
				level1.TryAdd(Level1Fields.BestAskPrice, record.GetDecimal(columns.Offer));

			if (table.Columns.Contains(columns.OfferDepth))
				level1.TryAdd(Level1Fields.BestAskVolume, (decimal)record.GetLong(columns.OfferDepth));

			if (table.Columns.Contains(columns.OfferDepthTotal))
				level1.TryAdd(Level1Fields.AsksVolume, (decimal)record.GetLong(columns.OfferDepthTotal));

			if (table.Columns.Contains(columns.OffersNumber))
				level1.TryAdd(Level1Fields.AsksCount, record.GetInt(columns.OffersNumber));

			if (table.Columns.Contains(columns.LowOffer))
				level1.TryAdd(Level1Fields.LowAskPrice, record.GetDecimal(columns.LowOffer));

			if (table.Columns.Contains(columns.Last))
				level1.TryAdd(Level1Fields.LastTradePrice, record.GetDecimal(columns.Last));

			if (table.Columns.Contains(columns.Quantity))
				level1.TryAdd(Level1Fields.LastTradeVolume, (decimal)record.GetLong(columns.Quantity));

			// The last trade time is added only when it is not the default value, so a row with no
			// trades does not report a minimum date.
			if (table.Columns.Contains(columns.Time))
			{
				var time = record.GetDateTime(columns.Time);

				if (time != default(DateTimeOffset))
					level1.Add(Level1Fields.LastTradeTime, time);
			}

			if (table.Columns.Contains(columns.NumTrades))
				level1.TryAdd(Level1Fields.TradesCount, record.GetInt(columns.NumTrades));

			if (table.Columns.Contains(columns.Low))
				level1.TryAdd(Level1Fields.LowPrice, record.GetDecimal(columns.Low));

			if (table.Columns.Contains(columns.High))
				level1.TryAdd(Level1Fields.HighPrice, record.GetDecimal(columns.High));

			if (table.Columns.Contains(columns.Open))
				level1.TryAdd(Level1Fields.OpenPrice, record.GetDecimal(columns.Open));

			if (table.Columns.Contains(columns.Change))
				level1.TryAdd(Level1Fields.Change, record.GetDecimal(columns.Change));

			if (table.Columns.Contains(columns.VolToday))
				level1.TryAdd(Level1Fields.Volume, (decimal)record.GetLong(columns.VolToday));

			if (table.Columns.Contains(columns.WaPrice))
				level1.TryAdd(Level1Fields.AveragePrice, record.GetDecimal(columns.WaPrice));

			// Unlike OnCommonInserted, the message is sent even when it carries no field.
			AddExtensionInfo(level1, record);
			SendOutMessage(level1);
		}

		private void OnMcxIndexInserted(PlazaRecord record)
		{
			var columns = (PlazaMcxIndexColumns)record.Table.Metadata;

			// The index code is trimmed like other codes on this stream. The server time comes
			// from the record's time column, not from the clock.
			var securityId = new SecurityId
			{
				SecurityCode = record.GetString(columns.IndexCode).Trim(),
				BoardCode = record.GetString(columns.IndexBoard),
			};

			// The security description is sent again with every index record, followed by its
			// values.
			SendOutMessage(new SecurityMessage
			{
				SecurityId = securityId,
				SecurityType = SecurityTypes.Index,
				Name = record.GetString(columns.Name),
				ShortName = record.GetString(columns.ShortName),
				Decimals = record.GetByte(columns.Decimals),
			});

			var level1 = new Level1ChangeMessage
			{
				SecurityId = securityId,
				ServerTime = record.GetDateTime(columns.Time),
			};

			level1.TryAdd(Level1Fields.OpenPrice, record.GetDecimal(columns.OpenValue));
			level1.TryAdd(Level1Fields.ClosePrice, record.GetDecimal(columns.LastValue));
			level1.TryAdd(Level1Fields.LastTradePrice, record.GetDecimal(columns.CurrentValue));
			level1.TryAdd(Level1Fields.Volume, (decimal)record.GetLong(columns.ValToday));
			level1.TryAdd(Level1Fields.LowPrice, record.GetDecimal(columns.Min));
			level1.TryAdd(Level1Fields.HighPrice, record.GetDecimal(columns.Max));

			SendOutMessage(level1);
		}

		private void OnMcxCommonSpotInserted(PlazaRecord record)
		{
			ProcessMcxCommon(record);
		}

		private void OnMcxCommonCurrencyInserted(PlazaRecord record)
		{
			ProcessMcxCommon(record);
		}

		private void OnMcxOrderBookInserted(PlazaRecord record)
		{
			var columns = (PlazaMcxOrderBookColumns)record.Table.Metadata;

			var securityId = new SecurityId
			{
				SecurityCode = record.GetString(columns.SecCode).Trim(),
				BoardCode = record.GetString(columns.SecBoard),
			};

			// Rows with an empty code cannot be tied to a security and are skipped.
			if (securityId.SecurityCode.IsEmpty())
				return;

			// The quote is timestamped with the current Moscow time and goes to the builder, which
			// publishes it when the table ends or is cleared.
			_orderBookBuilder.ProcessQuote(record.Table, record, securityId, record.GetDecimal(columns.Price), (decimal)record.GetLong(columns.Quantity),
				ConversionExtensions.ToSide(record.GetString(columns.BuySell)), CurrentTime.Convert(TimeHelper.Moscow), true);
		}

		private void ProcessSessionContents(PlazaRecord record, PlazaSessionContentsDerivativeColumns columns, Action<SecurityMessage> initSecurity, Action<SecurityMessage, Level1ChangeMessage> initLevel1)
		{
			// The isin id and session id together form the native key used by trades, level1,
			// aggregation books and order logs for this contract.
			var isinId = record.GetInt(columns.IsinId);
			var sessionId = record.GetInt(columns.SessionId);
			var shortIsin = record.GetString(columns.ShortIsin);
			var isin = record.GetString(columns.Isin);
			// The type comes from the class of the column set: futures columns mean Future and
			// everything else means Option.
			var securityType = columns is PlazaSessionContentsFutureColumns ? SecurityTypes.Future : SecurityTypes.Option;
			var priceStep = record.GetDecimal(columns.MinStep);

			// The code is the short isin on the Forts board. Plaza keeps the full isin, which
			// ProcessOrderRegisterMessage uses as the instrument of a new order.
			var secMsg = new SecurityMessage
			{
				SecurityId = new SecurityId
				{
					SecurityCode = shortIsin,
					BoardCode = ExchangeBoard.Forts.Code,
					Native = Tuple.Create(isinId, sessionId),
					Plaza = isin,
				},
				Name = record.GetString(columns.Name),
				ShortName = isin,
				Multiplier = record.GetInt(columns.LotVolume),
				PriceStep = priceStep,
				ExpiryDate = record.GetDateTime(columns.DateEnd),
				SecurityType = securityType,
				Decimals = record.GetInt(columns.RoundTo),
			};

			initSecurity(secMsg);

			var closePrice = record.GetDecimal(columns.LastClearingQuote);

			var level1 = new Level1ChangeMessage
			{
				SecurityId = secMsg.SecurityId,
				ServerTime = CurrentTime.Convert(TimeHelper.Moscow),
			};

			level1.TryAdd(Level1Fields.StepPrice, record.GetDecimal(columns.StepPrice));
			level1.TryAdd(Level1Fields.ClosePrice, closePrice);

			// Limited contracts get a band around the last clearing price. For example, close 100,
			// LimitUp 5, LimitDown 120 and step 1 give MaxPrice 105 and MinPrice max(1, -20) = 1.
			// Unlimited contracts get only MinPrice, equal to the step.
			if (record.GetBool(columns.IsLimited))
			{
				level1.TryAdd(Level1Fields.MaxPrice, closePrice + record.GetDecimal(columns.LimitUp));
				level1.TryAdd(Level1Fields.MinPrice, Math.Max(priceStep, closePrice - record.GetDecimal(columns.LimitDown)));
			}
			else
				level1.TryAdd(Level1Fields.MinPrice, secMsg.PriceStep);

			initLevel1(secMsg, level1);
			AddExtensionInfo(secMsg, record);

			// The security message is sent only when the level1 snapshot has changes or extension
			// info; the level1 message itself is always sent.
			if (level1.ExtensionInfo != null || !level1.Changes.IsEmpty())
				SendOutMessage(secMsg);

			SendOutMessage(level1);

			List<Tuple<int, int>> newSessions = null;
			List<Tuple<Message, Action<Message, SecurityId>>> requests;

			// Under the shared lock: records the security, marks the record's own pair as
			// announced, collects pairs of this isin with any other known session of the same
			// type, and takes out the queued requests. Doing this in one step keeps
			// ProcessIsinRequest from queueing a message after the drain.
			lock (_isinSecurities.SyncRoot)
			{
				_isinSecurities[isinId] = Tuple.Create(securityType, secMsg.SecurityId);
				_readySessions.Add(Tuple.Create(isinId, sessionId));

				foreach (var session in secMsg.SecurityType == SecurityTypes.Future ? _futSessions : _optSessions)
				{
					var key = Tuple.Create(isinId, session);

					// Pairs already announced, by a Session record or an earlier contents record,
					// are skipped.
					if (!_readySessions.Add(key))
						continue;

					if (newSessions == null)
						newSessions = new List<Tuple<int, int>>();

					newSessions.Add(key);
				}

				requests = _isinRequests.TryGetValue(isinId);

				if (requests != null)
					_isinRequests.Remove(isinId);
			}

			// Announcements and queued messages are sent after the lock is released, so no send
			// runs under it.
			if (newSessions != null)
			{
				foreach (var key in newSessions)
				{
					SendOutSecurityMessage(new SecurityId
					{
						SecurityCode = shortIsin,
						BoardCode = ExchangeBoard.Forts.Code,
						Native = key,
					});
				}
			}

			// Queued messages are completed in arrival order. For example, a position for isin 42
			// that arrived before isin 42 was described gets the security id here and is sent.
			if (requests != null)
			{
				foreach (var request in requests)
				{
					request.Item2(request.Item1, secMsg.SecurityId);
					SendOutMessage(request.Item1);
				}
			}
		}

		private void OnSessionContentsFutureInserted(PlazaRecord record)
		{
			var columns = TableRegistry.ColumnRegistry.SessionContentsFuture;

			var state = (ContentsState)record.GetInt(columns.State);

			// Records in the finished state are ignored and announce nothing.
			if (state == ContentsState.Finished)
				return;

			var isinId = record.GetInt(columns.IsinId);
			var buyDeposit = record.GetDecimal(columns.BuyDeposit);
			var sellDeposit = record.GetDecimal(columns.SellDeposit);

			ProcessSessionContents(record, columns, s =>
			{
				s.SecurityType = SecurityTypes.Future;
				s.UnderlyingSecurityCode = record.GetString(columns.CodeVcb);

				// A nonzero multileg type puts the isin in _multiLegIsins, so aggregation quotes
				// for it are dropped.
				if (record.GetInt(columns.MultilegType) != 0)
					_multiLegIsins.Add(isinId);
			}, (s, l) =>
			{
				// State 1 means Trading and any other state means Stopped.
				l.Add(Level1Fields.State, record.GetInt(columns.State) == 1 ? SecurityStates.Trading : SecurityStates.Stopped);
				l.TryAdd(Level1Fields.MarginBuy, buyDeposit);
				l.TryAdd(Level1Fields.MarginSell, sellDeposit);
			});
		}

		private void OnSessionContentsOptionInserted(PlazaRecord record)
		{
			var columns = TableRegistry.ColumnRegistry.SessionContentsOption;

			// The margin values are read before the callbacks run, and the callbacks report them
			// as MarginBuy and MarginSell.
			var bgoBuy = record.GetDecimal(columns.BgoBuy);
			var bgoNc = record.GetDecimal(columns.BgoNc);

			ProcessSessionContents(record, columns, s =>
			{
				s.SecurityType = SecurityTypes.Option;
				s.ExpiryDate = record.GetDateTime(columns.ExpirationEndDate);
				s.Strike = record.GetDecimal(columns.Strike);
				s.OptionType = record.GetBool(columns.IsPut) ? OptionTypes.Put : OptionTypes.Call;

				var futuresIsinId = record.GetInt(columns.FuturesIsinId);

				// The underlying code comes from the futures isin. A separate security message
				// that carries only the option id and that code is sent now if the future is
				// known, or later when its contents record arrives.
				ProcessIsinRequest(futuresIsinId, new SecurityMessage { SecurityId = s.SecurityId },
					(m, id) => ((SecurityMessage)m).UnderlyingSecurityCode = id.SecurityCode);
			}, (s, l) =>
			{
				l.TryAdd(Level1Fields.MarginBuy, bgoBuy);
				l.TryAdd(Level1Fields.MarginSell, bgoNc);
			});
		}

		private void OnIndexInserted(PlazaRecord record)
		{
			var columns = TableRegistry.ColumnRegistry.Index;

			var name = record.GetString(columns.Name).Trim();

			// Chooses between two exchange boards by whether the trimmed name contains any of
			// three fixed substrings; names without any of them go to the Forts board.
			var board = name.ContainsIgnoreCase(StringDecoder.DecodeString(-1919216190))
				|| name.ContainsIgnoreCase(StringDecoder.DecodeString(-1919216130))
				|| name.ContainsIgnoreCase(StringDecoder.DecodeString(-1919216140))
					? ExchangeBoard.Micex
					: ExchangeBoard.Forts;

			var secMsg = new SecurityMessage
			{
				SecurityId = new SecurityId { SecurityCode = name, BoardCode = board.Code },
				Name = name,
				ShortName = name,
				SecurityType = SecurityTypes.Index,
				PriceStep = 0.0001m,
			};

			AddExtensionInfo(secMsg, record);
			SendOutMessage(secMsg);

			SendOutMessage(new Level1ChangeMessage
			{
				SecurityId = secMsg.SecurityId,
				ServerTime = record.GetDateTime(columns.Moment),
			}
			.TryAdd(Level1Fields.ClosePrice, record.GetDecimal(columns.PrevCloseValue))
			.TryAdd(Level1Fields.OpenPrice, record.GetDecimal(columns.OpenValue))
			.TryAdd(Level1Fields.LowPrice, record.GetDecimal(columns.MinValue))
			.TryAdd(Level1Fields.HighPrice, record.GetDecimal(columns.MaxValue))
			.TryAdd(Level1Fields.LastTradePrice, record.GetDecimal(columns.Value)));
		}

		private void OnUsdOnlineInserted(PlazaRecord record)
		{
			var columns = (PlazaUsdOnlineColumns)record.Table.Metadata;

			// The rate is published under a fixed code and name on the Forts board as an index.
			var secMsg = new SecurityMessage
			{
				SecurityId = new SecurityId
				{
					SecurityCode = StringDecoder.DecodeString(-1919216153),
					BoardCode = ExchangeBoard.Forts.Code,
				},
				Name = StringDecoder.DecodeString(-1919216361),
				SecurityType = SecurityTypes.Index,
				PriceStep = 0.0001m,
			};

			AddExtensionInfo(secMsg, record);
			SendOutMessage(secMsg);

			// Each rate update is sent as a tick trade at the record's time.
			SendOutMessage(new ExecutionMessage
			{
				SecurityId = secMsg.SecurityId,
				TradePrice = record.GetDecimal(columns.Rate),
				ServerTime = record.GetDateTime(columns.Moment),
				ExecutionType = ExecutionTypes.Tick,
			});
		}

		private void OnCommonInserted(PlazaRecord record)
		{
			var columns = (PlazaCommonDerivativeColumns)record.Table.Metadata;
			var table = record.Table;

			// Only the native key is set. The server time is the record's modification time.
			var level1 = new Level1ChangeMessage
			{
				SecurityId = new SecurityId { Native = Tuple.Create(record.GetInt(columns.IsinId), record.GetInt(columns.SessionId)) },
				ServerTime = record.GetDateTime(columns.ModificationTime),
			};

			// Like ProcessMcxCommon, each field is added only when the table carries its column.
			// Here integer columns are converted to decimal.
			if (table.Columns.Contains(columns.Position))
				level1.TryAdd(Level1Fields.OpenInterest, (decimal)record.GetInt(columns.Position));

			if (table.Columns.Contains(columns.BestBuy))
				level1.TryAdd(Level1Fields.BestBidPrice, record.GetDecimal(columns.BestBuy));

			if (table.Columns.Contains(columns.AmountToBuy))
				level1.TryAdd(Level1Fields.BestBidVolume, (decimal)record.GetInt(columns.AmountToBuy));

			if (table.Columns.Contains(columns.BestSell))
				level1.TryAdd(Level1Fields.BestAskPrice, record.GetDecimal(columns.BestSell));

			if (table.Columns.Contains(columns.AmountToSell))
				level1.TryAdd(Level1Fields.BestAskVolume, (decimal)record.GetInt(columns.AmountToSell));

			if (table.Columns.Contains(columns.Price))
				level1.TryAdd(Level1Fields.LastTradePrice, record.GetDecimal(columns.Price));

			if (table.Columns.Contains(columns.Amount))
				level1.TryAdd(Level1Fields.LastTradeVolume, (decimal)record.GetInt(columns.Amount));

			if (table.Columns.Contains(columns.DealTime))
			{
				var time = record.GetDateTime(columns.DealTime);

				if (time != default(DateTimeOffset))
					level1.Add(Level1Fields.LastTradeTime, time);
			}

			if (table.Columns.Contains(columns.MinPrice))
				level1.TryAdd(Level1Fields.LowPrice, record.GetDecimal(columns.MinPrice));

			if (table.Columns.Contains(columns.MaxPrice))
				level1.TryAdd(Level1Fields.HighPrice, record.GetDecimal(columns.MaxPrice));

			if (table.Columns.Contains(columns.OpeningPrice))
				level1.TryAdd(Level1Fields.OpenPrice, record.GetDecimal(columns.OpeningPrice));

			if (table.Columns.Contains(columns.OrdersBuyAmount))
				level1.TryAdd(Level1Fields.BidsVolume, (decimal)record.GetInt(columns.OrdersBuyAmount));

			if (table.Columns.Contains(columns.OrdersBuyQuantity))
				level1.TryAdd(Level1Fields.BidsCount, record.GetInt(columns.OrdersBuyQuantity));

			if (table.Columns.Contains(columns.OrdersSellAmount))
				level1.TryAdd(Level1Fields.AsksVolume, (decimal)record.GetInt(columns.OrdersSellAmount));

			if (table.Columns.Contains(columns.OrdersSellQuantity))
				level1.TryAdd(Level1Fields.AsksCount, record.GetInt(columns.OrdersSellQuantity));

			if (table.Columns.Contains(columns.DealCount))
				level1.TryAdd(Level1Fields.TradesCount, record.GetInt(columns.DealCount));

			AddExtensionInfo(level1, record);

			// The message is sent only if it holds at least one field or extension info.
			if (level1.ExtensionInfo != null || !level1.Changes.IsEmpty())
				SendOutMessage(level1);
		}

		private void ProcessMcxTrade(PlazaRecord record, PlazaMcxTradesColumns columns)
		{
			// The trade time gets the sub-millisecond part of Microseconds added as 10 ticks per
			// microsecond. For example, 123456 gives 456 * 10 = 4560 ticks, which is 456 µs.
			var trade = new ExecutionMessage
			{
				SecurityId = new SecurityId
				{
					SecurityCode = record.GetString(columns.SecCode).Trim(),
					BoardCode = record.GetString(columns.SecBoard),
				},
				ServerTime = record.GetDateTime(columns.TradeTime).AddTicks(record.GetInt(columns.Microseconds) % 1000 * 10L),
				TradeId = record.GetLong(columns.TradeId),
				TradePrice = record.GetDecimal(columns.Price),
				Volume = (decimal)record.GetLong(columns.Quantity),
				OriginSide = ConversionExtensions.ToSide(record.GetString(columns.BuySell)),
				ExecutionType = ExecutionTypes.Tick,
			};

			AddExtensionInfo(trade, record);
			SendOutMessage(trade);
		}

		private void OnMcxTradesCurrencyInserted(PlazaRecord record)
		{
			ProcessMcxTrade(record, TableRegistry.ColumnRegistry.McxTradesCurrency);
		}

		private void OnMcxTradesSpotInserted(PlazaRecord record)
		{
			ProcessMcxTrade(record, TableRegistry.ColumnRegistry.McxTradesSpot);
		}

		private ExecutionMessage CreateTrade(PlazaRecord record)
		{
			var columns = (PlazaAnonymousDealColumns)record.Table.Metadata;

			// Returns null for non-system trades when OnlySystemTrades is set, so every caller
			// must check for null.
			var isSystem = !record.GetBool(columns.NoSystem);

			if (OnlySystemTrades && !isSystem)
				return null;

			var securityId = new SecurityId { Native = Tuple.Create(record.GetInt(columns.IsinId), record.GetInt(columns.SessionId)) };
			// The side is Buy when the buy order id is larger than the sell order id, and Sell
			// otherwise, including when they are equal. For example, buy 500 and sell 400 give
			// Buy.
			var side = record.GetLong(columns.BuyOrderId) > record.GetLong(columns.SellOrderId) ? Sides.Buy : Sides.Sell;

			var trade = new ExecutionMessage
			{
				SecurityId = securityId,
				TradeId = record.GetLong(columns.DealId),
				TradePrice = record.GetDecimal(columns.Price),
				Volume = (decimal)record.GetInt(columns.Amount),
				ServerTime = record.GetDateTime(columns.Moment),
				IsSystem = isSystem,
				ExecutionType = ExecutionTypes.Tick,
				OpenInterest = (decimal)record.GetInt(columns.Position),
				OriginSide = side,
			};

			AddExtensionInfo(trade, record);
			return trade;
		}

		private void OnTradeInserted(PlazaRecord record)
		{
			var columns = (PlazaTradeDerivativeColumns)record.Table.Metadata;

			var trade = CreateTrade(record);

			if (trade == null)
				return;

			// The trade status comes from the status column of the origin side, when the table
			// carries it.
			switch (trade.OriginSide)
			{
				case Sides.Buy:
					if (record.Table.Columns.Contains(columns.BuyStatus))
						trade.TradeStatus = record.GetInt(columns.BuyStatus);
					break;
				case Sides.Sell:
					if (record.Table.Columns.Contains(columns.SellStatus))
						trade.TradeStatus = record.GetInt(columns.SellStatus);
					break;
			}

			SendOutMessage(trade);

			// A nonzero external id marks one of the adapter's own orders. The buy side is checked
			// first, and the sell side is used when the buy side is 0.
			var transactionId = record.GetInt(columns.BuyExternalId);

			if (transactionId == 0)
				transactionId = record.GetInt(columns.SellExternalId);

			// Neither side is an own order, so only the public tick is sent.
			if (transactionId == 0)
				return;

			// For an own order, a second Trade execution is sent, linked to the transaction id.
			// Its side is Buy when the buy external id is positive; for example, buy 0 and sell 77
			// give transaction 77 and Sell.
			SendOutMessage(new ExecutionMessage
			{
				SecurityId = trade.SecurityId,
				OriginalTransactionId = transactionId,
				TradeId = trade.TradeId,
				TradePrice = trade.TradePrice,
				Volume = trade.Volume,
				ServerTime = trade.ServerTime,
				IsSystem = trade.IsSystem,
				OpenInterest = trade.OpenInterest,
				OriginSide = trade.OriginSide,
				TradeStatus = trade.TradeStatus,
				ExecutionType = ExecutionTypes.Trade,
				Side = record.GetInt(columns.BuyExternalId) > 0 ? Sides.Buy : Sides.Sell,
			});
		}

		private void OnOrdersLogInserted(PlazaRecord record)
		{
			var columns = (PlazaOrdersLogDerivativeColumns)record.Table.Metadata;

			var transactionId = record.GetInt(columns.ExtId);

			// Only rows with an external id, meaning own orders, become order messages.
			if (transactionId == 0)
				return;

			var securityId = new SecurityId { Native = Tuple.Create(record.GetInt(columns.IsinId), record.GetInt(columns.SessionId)) };
			var clientCode = record.GetString(columns.ClientCode);

			var order = new ExecutionMessage
			{
				SecurityId = securityId,
				OriginalTransactionId = transactionId,
				OrderType = OrderTypes.Limit,
				Comment = record.GetString(columns.Comment),
				ExpiryDate = record.GetDateTime(columns.DateOrderExpiration),
				PortfolioName = clientCode,
				ExecutionType = ExecutionTypes.Order,
				Price = record.GetDecimal(columns.Price),
				Volume = (decimal)record.GetInt(columns.AmountOperation),
				Side = record.GetBool(columns.Direction) ? Sides.Buy : Sides.Sell,
				ServerTime = record.GetDateTime(columns.Moment),
				OrderId = record.GetLong(columns.OrderId),
			};

			var status = record.GetInt(columns.Status);

			// Status bit 1 gives PutInQueue, otherwise bit 2 gives CancelBalance, and bit 4 marks
			// the order as non-system. For example, status 5 gives PutInQueue and IsSystem false.
			if (status.HasBits(1))
				order.TimeInForce = TimeInForce.PutInQueue;
			else if (status.HasBits(2))
				order.TimeInForce = TimeInForce.CancelBalance;

			order.OrderStatus = (OrderStatus)status;
			order.IsSystem = !status.HasBits(4);

			var action = record.Get<OrderAction>(columns.Action);

			// Canceled: the balance is the amount of the operation and the state is Done.
			// Registered: volume and balance are the amount and the state is Active. Matched: the
			// balance is the rest, so rest 0 gives Done and rest 3 gives Active.
			switch (action)
			{
				case OrderAction.Canceled:
					order.ServerTime = record.GetDateTime(columns.Moment);
					order.Balance = (decimal)record.GetInt(columns.AmountOperation);
					order.OrderState = OrderStates.Done;
					break;

				case OrderAction.Registered:
					order.ServerTime = record.GetDateTime(columns.Moment);
					order.Volume = order.Balance = (decimal)record.GetInt(columns.AmountOperation);
					order.OrderState = OrderStates.Active;
					break;

				case OrderAction.Matched:
					order.Balance = (decimal)record.GetInt(columns.AmountRest);
					order.ServerTime = record.GetDateTime(columns.Moment);
					order.OrderState = order.Balance == 0 ? OrderStates.Done : OrderStates.Active;
					break;

				default:
					throw new InvalidOperationException(LocalizedStrings.Str2629Params.Put(action));
			}

			AddExtensionInfo(order, record);
			SendOutMessage(order);
		}

		private void OnPortfolioInserted(PlazaRecord record)
		{
			var columns = TableRegistry.ColumnRegistry.Portfolios;

			var clientCode = record.GetString(columns.ClientCode);
			// The intersession margin is cached for OnVarMarginInserted, which adds it to each
			// client's total.
			_varInters[clientCode] = record.GetDecimal(columns.VmInterClearing);

			// Reports starting money, current money, fee and leverage coefficient as portfolio
			// changes.
			var message = new PortfolioChangeMessage
			{
				PortfolioName = record.GetString(columns.ClientCode),
				BoardCode = ExchangeBoard.Forts.Code,
				ServerTime = CurrentTime.Convert(TimeHelper.Moscow),
			}
			.Add(PositionChangeTypes.BeginValue, record.GetDecimal(columns.MoneyOld))
			.Add(PositionChangeTypes.CurrentValue, record.GetDecimal(columns.MoneyAmount))
			.Add(PositionChangeTypes.Commission, record.GetDecimal(columns.Fee))
			.Add(PositionChangeTypes.Leverage, record.GetDecimal(columns.CoeffGo));

			AddExtensionInfo(message, record);
			SendOutMessage(message);
		}

		private void OnPositionInserted(PlazaRecord record)
		{
			var columns = TableRegistry.ColumnRegistry.Positions;

			var clientCode = record.GetString(columns.ClientCode);
			var isinId = record.GetInt(columns.IsinId);

			var position = new PositionMessage
			{
				PortfolioName = clientCode,
			};

			AddExtensionInfo(position, record);
			// The position and its change both go through ProcessIsinRequest, so neither is sent
			// before the isin has a security id.
			ProcessIsinRequest(isinId, position, (m, id) => ((PositionMessage)m).SecurityId = id);

			// The change is created with a default security id, which the initializer replaces.
			var change = this.CreatePositionChangeMessage(clientCode, default(SecurityId))
				.Add(PositionChangeTypes.BeginValue, (decimal)record.GetInt(columns.OpenQty))
				.Add(PositionChangeTypes.CurrentValue, (decimal)record.GetInt(columns.Pos))
				.Add(PositionChangeTypes.AveragePrice, record.GetDecimal(columns.AveragePrice));

			ProcessIsinRequest(isinId, change, (m, id) => ((PositionChangeMessage)m).SecurityId = id);
		}

		private void ProcessIsinRequest<T>(int isinId, T message, Action<Message, SecurityId> init)
			where T : Message
		{
			Tuple<SecurityTypes, SecurityId> info;

			// The lookup and the queueing share the lock with ProcessSessionContents, so a request
			// is either answered now or queued before that method drains the queue.
			lock (_isinSecurities.SyncRoot)
			{
				info = _isinSecurities.TryGetValue(isinId);

				if (info == null)
				{
					_isinRequests.SafeAdd(isinId).Add(new Tuple<Message, Action<Message, SecurityId>>(message, init));
					return;
				}
			}

			// For a known isin, the initializer fills in the id and the message is sent at once,
			// outside the lock.
			init(message, info.Item2);
			SendOutMessage(message);
		}

		private void OnTableFlushed(PlazaTable table)
		{
			_orderBookBuilder.Flush(table);
		}

		private void OnAggregationInserted(PlazaRecord record)
		{
			// Single-security-type tables use the futures session and other tables use the options
			// session. The native key is built from that session, not from a column of the record.
			var sessionId = record.Table.IsSingleSecurityType ? _futSessionId : _optSessionId;

			if (sessionId == null)
				return;

			var columns = (PlazaAggregationColumns)record.Table.Metadata;

			var isinId = record.GetInt(columns.IsinId);

			// Quotes for multileg futures are dropped.
			if (_multiLegIsins.Contains(isinId))
				return;

			var securityId = new SecurityId { Native = Tuple.Create(isinId, sessionId.Value) };

			_orderBookBuilder.ProcessQuote(record.Table, record, securityId, record.GetDecimal(columns.Price), (decimal)record.GetLong(columns.Volume),
				record.GetBool(columns.Direction) ? Sides.Buy : Sides.Sell, record.GetDateTime(columns.Moment), false);
		}

		private void OnTableCleared(PlazaTable table, long revision)
		{
			// Clears the builder's state for the table at this revision, then publishes whatever
			// books remain, as if the table had ended.
			_orderBookBuilder.Clear(table, revision);
			OnTableEnd(table);
		}

		private void OnTableEnd(PlazaTable table)
		{
			// Each change the builder reports for this table becomes one quote message.
			foreach (var change in _orderBookBuilder.GetChanges(table))
				SendQuotes(change);
		}

		private void SendQuotes(Tuple<SecurityId, DateTimeOffset, Tuple<IEnumerable<QuoteChange>, IEnumerable<QuoteChange>>> change)
		{
			// Copies only the code, board and native parts into a new id. The change carries its
			// time in Item2 and bids and asks in Item3.
			SendOutMessage(new QuoteChangeMessage
			{
				SecurityId = new SecurityId
				{
					SecurityCode = change.Item1.SecurityCode,
					BoardCode = change.Item1.BoardCode,
					Native = change.Item1.Native,
				},
				Bids = change.Item3.Item1,
				Asks = change.Item3.Item2,
				ServerTime = change.Item2,
				IsSorted = true,
			});
		}

		private void OnSessionInserted(PlazaRecord record)
		{
			var columns = TableRegistry.ColumnRegistry.Session;

			var state = (SessionStates)record.GetInt(columns.State);

			this.AddInfoLog(StringDecoder.DecodeString(-1919216378), state);

			SendOutMessage(new SessionMessage
			{
				BoardCode = ExchangeBoard.Forts.Code,
				State = state,
			});

			// When a session is assigned, both margin caches are emptied, so later totals start
			// from new records.
			if (state == SessionStates.Assigned)
			{
				_varMargins.Clear();
				_varInters.Clear();
			}

			// Records the new session ids and announces every known isin under the session of its
			// type, once per pair. For example, with futures isin 10 known and new session 200,
			// (10, 200) is announced unless it already was.
			lock (_isinSecurities.SyncRoot)
			{
				_futSessionId = record.GetInt(columns.SessionId);
				_optSessionId = record.GetInt(columns.OptSessionId);

				_futSessions.Add(_futSessionId.Value);
				_optSessions.Add(_optSessionId.Value);

				foreach (var pair in _isinSecurities)
				{
					var info = pair.Value;
					var key = Tuple.Create(pair.Key, info.Item1 == SecurityTypes.Future ? _futSessionId.Value : _optSessionId.Value);

					if (_readySessions.Add(key))
					{
						SendOutSecurityMessage(new SecurityId
						{
							SecurityCode = info.Item2.SecurityCode,
							BoardCode = info.Item2.BoardCode,
							Native = key,
						});
					}
				}
			}
		}

		private static ExecutionMessage CreateOrderLogItem(SecurityId securityId, PlazaRecord record, PlazaBaseOrdersColumns columns)
		{
			// Shared by the anonymous orders book and log tables. TransactionId carries the
			// record's replication id, and the order is Active only for Registered; Canceled and
			// Matched both give Done.
			var action = record.Get<OrderAction>(columns.Action);

			var item = new ExecutionMessage
			{
				ServerTime = record.GetDateTime(columns.Moment),
				SecurityId = securityId,
				OrderId = record.GetLong(columns.OrderId),
				TransactionId = record.ReplId,
				ExecutionType = ExecutionTypes.OrderLog,
				IsCancelled = action == OrderAction.Canceled,
				Price = record.GetDecimal(columns.Price),
				Volume = (decimal)record.GetInt(columns.AmountOperation),
				Side = record.GetBool(columns.Direction) ? Sides.Buy : Sides.Sell,
				Balance = (decimal)record.GetInt(columns.AmountRest),
				OrderState = action == OrderAction.Registered ? OrderStates.Active : OrderStates.Done,
			};

			var status = record.GetInt(columns.Status);

			// Same status bit decoding as OnOrdersLogInserted.
			if (status.HasBits(1))
				item.TimeInForce = TimeInForce.PutInQueue;
			else if (status.HasBits(2))
				item.TimeInForce = TimeInForce.CancelBalance;

			item.OrderStatus = (OrderStatus)status;
			item.IsSystem = !status.HasBits(4);

			return item;
		}

		private void OnAnonymousOrdersBookInserted(PlazaRecord record)
		{
			var columns = TableRegistry.ColumnRegistry.AnonymousOrdersBook;

			var securityId = new SecurityId { Native = Tuple.Create(record.GetInt(columns.IsinId), record.GetInt(columns.SessionId)) };

			var item = CreateOrderLogItem(securityId, record, columns);

			// Matched rows in the book are skipped; only registered and canceled entries are sent.
			if (record.Get<OrderAction>(columns.Action) != OrderAction.Matched)
				SendOutMessage(item);
		}

		private void OnAnonymousOrdersBookInfoInserted(PlazaRecord record)
		{
			var columns = TableRegistry.ColumnRegistry.AnonymousOrdersBookInfo;
			// Moves the orders log revision to the one stored with the book, so the log continues
			// from that point.
			TableRegistry.AnonymousOrdersLog.SetRevision(record.GetLong(columns.LogRevision));
		}

		private void OnAnonymousOrdersLogInserted(PlazaRecord record)
		{
			var columns = TableRegistry.ColumnRegistry.AnonymousOrdersLog;

			var securityId = new SecurityId { Native = Tuple.Create(record.GetInt(columns.IsinId), record.GetInt(columns.SessionId)) };

			var item = CreateOrderLogItem(securityId, record, columns);

			// Matched rows also carry the deal id and price.
			if (record.Get<OrderAction>(columns.Action) == OrderAction.Matched)
			{
				item.TradeId = record.GetLong(columns.DealId);
				item.TradePrice = record.GetDecimal(columns.DealPrice);
			}

			SendOutMessage(item);
		}

		private void OnAnonymousDealInserted(PlazaRecord record)
		{
			// The same trade builder as OnTradeInserted, without the own-trade copy.
			var trade = CreateTrade(record);

			if (trade == null)
				return;

			SendOutMessage(trade);
		}

		private void OnVolatilityInserted(PlazaRecord record)
		{
			var columns = TableRegistry.ColumnRegistry.Volatility;

			var securityId = new SecurityId { Native = Tuple.Create(record.GetInt(columns.IsinId), record.GetInt(columns.SessionId)) };

			// Sends implied volatility and theoretical price for the native key at the current
			// Moscow time.
			SendOutMessage(new Level1ChangeMessage
			{
				SecurityId = securityId,
				ServerTime = CurrentTime.Convert(TimeHelper.Moscow),
			}
			.TryAdd(Level1Fields.ImpliedVolatility, record.GetDecimal(columns.Volatility))
			.TryAdd(Level1Fields.TheorPrice, record.GetDecimal(columns.TheorPrice)));
		}

		private void OnVarMarginInserted(PlazaRecord record)
		{
			var columns = (PlazaVarMarginDerivativeColumns)record.Table.Metadata;

			var clientCode = record.GetString(columns.ClientCode);
			var isinId = record.GetInt(columns.IsinId);
			var varMargin = record.GetDecimal(columns.VarMarginReal);

			// Under the _varMargins lock, the client's isin map is created on first use, this
			// isin's margin is overwritten, and the total is the sum over all isins plus the
			// intersession margin. For example, 100 and -30 with intersession 20 give 90.
			SendOutMessage(this.CreatePortfolioChangeMessage(clientCode)
				.Add(PositionChangeTypes.VariationMargin, _varMargins.SyncGet(d =>
				{
					var margins = _varMargins.TryGetValue(clientCode);

					if (margins == null)
					{
						margins = new SynchronizedDictionary<int, decimal>();
						_varMargins[clientCode] = margins;
					}

					margins[isinId] = varMargin;

					return margins.Values.Sum() + _varInters.TryGetValue(clientCode);
				})));
		}

		private void ProcessOrderGroupCancelMessage(OrderGroupCancelMessage message)
		{
			// A group cancel carries no external id, so 0 is passed.
			_transactionManager.SendTransaction(ProcessGroupCancelOrderMessage(message, 0));
		}

		private void ProcessCancelOrderMessage(OrderCancelMessage message)
		{
			// With no order id, the cancel becomes a group cancel filtered by security, type and
			// portfolio. The order's transaction id is set as the external id.
			if (message.OrderId == null)
			{
				var groupMessage = new OrderGroupCancelMessage
				{
					SecurityId = message.SecurityId,
					SecurityType = message.SecurityType,
					PortfolioName = message.PortfolioName,
				};

				_transactionManager.SendTransaction(ProcessGroupCancelOrderMessage(groupMessage, message.OrderTransactionId));
				return;
			}

			// With an order id, a single cancel transaction is sent that carries that id.
			var cancelTransaction = _transactionManager.Factory.CreateCancel(message);
			TransactionHelper.SetOrderId(cancelTransaction, message.OrderId.Value);
			_transactionManager.SendTransaction(cancelTransaction);
		}

		private void ProcessOrderPairReplaceMessage(OrderPairReplaceMessage message)
		{
			// Both legs need an exchange order id, otherwise the request is refused before
			// anything is sent.
			if (message.Message1.OldOrderId == null)
				throw new InvalidOperationException(LocalizedStrings.Str2252Params.Put(message.Message1.OldOrderId));
			if (message.Message2.OldOrderId == null)
				throw new InvalidOperationException(LocalizedStrings.Str2252Params.Put(message.Message2.OldOrderId));

			var transaction = _transactionManager.Factory.CreateReRegisterPair(message);

			// The nested setters run from the inside out: move mode, then the first leg's order
			// id, volume, price and external id, then the same for the second leg. Move mode is on
			// only when both volumes are 0, and volumes are cut to int.
			TransactionHelper.SetSecondExternalId(
					TransactionHelper.SetSecondPrice(
						TransactionHelper.SetSecondVolume(
							TransactionHelper.SetSecondOrderId(
								TransactionHelper.SetFirstExternalId(
									TransactionHelper.SetFirstPrice(
										TransactionHelper.SetFirstVolume(
											TransactionHelper.SetFirstOrderId(
												TransactionHelper.SetMoveMode(transaction, message.Message1.Volume == 0 && message.Message2.Volume == 0),
												message.Message1.OldOrderId.Value),
											(int)message.Message1.Volume),
										message.Message1.Price),
									message.Message1.TransactionId),
								message.Message2.OldOrderId.Value),
							(int)message.Message2.Volume),
						message.Message2.Price),
					message.Message2.TransactionId);

			_transactionManager.SendTransaction(transaction);
		}

		private void ProcessOrderRegisterMessage(OrderRegisterMessage message)
		{
			// Conditional orders are refused.
			if (message.OrderType == OrderTypes.Conditional)
				throw new NotSupportedException(LocalizedStrings.Str2733);

			// raw is kept because the comment and expiry are set on it, and raw is the object that
			// is sent.
			var raw = _transactionManager.Factory.CreateRegister(message);

			var transaction = TransactionHelper.SetVolume(
								TransactionHelper.SetPrice(raw, message.Price),
							(int)message.Volume);

			var security = message.SecurityId;

			// The instrument is the full isin from SecurityId.Plaza, which ProcessSessionContents
			// sets. Time in force defaults to PutInQueue.
			TransactionHelper.SetExternalId(
				TransactionHelper.SetTimeInForce(
					TransactionHelper.SetSide(
						TransactionHelper.SetClientCode(
							TransactionHelper.SetIsin(transaction, security.Plaza),
						message.PortfolioName),
					message.Side),
					message.TimeInForce ?? TimeInForce.PutInQueue),
				message.TransactionId);

			// An empty comment is not set.
			if (!message.Comment.IsEmpty())
				TransactionHelper.SetComment(raw, message.Comment);

			// An expiry is set only for a real date; a null date and DateTimeOffset.MaxValue both
			// leave none.
			if (message.TillDate != null && message.TillDate != DateTimeOffset.MaxValue)
				TransactionHelper.SetExpiryDate(raw, message.TillDate.Value);

			_transactionManager.SendTransaction(raw);
		}

		private void ProcessOrderReplaceMessage(OrderReplaceMessage message)
		{
			// Replacing needs the exchange id of the old order. The error text names the old
			// transaction id.
			if (message.OldOrderId == null)
				throw new InvalidOperationException(LocalizedStrings.Str2252Params.Put(message.OldTransactionId));

			var transaction = _transactionManager.Factory.CreateReRegister(message);

			// Move mode is on when the new volume is 0. The volume is cut to int.
			TransactionHelper.SetFirstExternalId(
					TransactionHelper.SetFirstPrice(
						TransactionHelper.SetFirstVolume(
							TransactionHelper.SetFirstOrderId(
								TransactionHelper.SetMoveMode(transaction, message.Volume == 0),
								message.OldOrderId.Value),
							(int)message.Volume),
						message.Price),
					message.TransactionId);

			_transactionManager.SendTransaction(transaction);
		}

		private Transaction ProcessGroupCancelOrderMessage(OrderGroupCancelMessage message, long orderTransactionId)
		{
			var transaction = _transactionManager.Factory.CreateCancelGroup(message);

			// Sets the isin, side and a null order type on the group cancel.
			TransactionHelper.SetOrderType(
				TransactionHelper.SetSide(
					TransactionHelper.SetIsin(transaction, message.SecurityId.Plaza),
				message.Side),
			null);

			// An external id is set only for a nonzero transaction id, which is the case when
			// ProcessCancelOrderMessage turns a single cancel into a group cancel.
			if (orderTransactionId != 0)
				TransactionHelper.SetExternalId(transaction, orderTransactionId);

			// Without a portfolio, no client code is set.
			if (message.PortfolioName != null)
				TransactionHelper.SetClientCode(transaction, message.PortfolioName);

			return transaction;
		}

		private void TransactionManagerProcessResponse(Transaction request, Transaction response)
		{
			var requestMessage = request.Message;

			// Responses to requests without a message are ignored.
			if (requestMessage == null)
				return;

			switch (requestMessage.Type)
			{
				// The register result uses the order id from the response.
				case MessageTypes.OrderRegister:
				{
					SendOrderRegistrationResult(((OrderRegisterMessage)requestMessage).ToExecutionMessage(), response.ErrorInfo, response.OrderId);
					break;
				}

				case MessageTypes.OrderReplace:
				{
					var replaceMsg = (OrderReplaceMessage)requestMessage;

					// On error, the old order is reported as failed before the result for the new
					// order.
					if (response.ErrorInfo != null)
						SendOrderReregistrationFail(replaceMsg, response.ErrorInfo);

					// The new order's id is the response's first order id.
					SendOrderRegistrationResult(replaceMsg.ToExecutionMessage(), response.ErrorInfo, response.FirstOrderId);
					break;
				}

				case MessageTypes.OrderPairReplace:
				{
					var replaceMsg = (OrderPairReplaceMessage)requestMessage;

					// A pair error fails both old orders. Each leg then gets its own result, with
					// the first and second order id.
					if (response.ErrorInfo != null)
					{
						SendOrderReregistrationFail(replaceMsg.Message1, response.ErrorInfo);
						SendOrderReregistrationFail(replaceMsg.Message2, response.ErrorInfo);
					}

					SendOrderRegistrationResult(replaceMsg.Message1.ToExecutionMessage(), response.ErrorInfo, response.FirstOrderId);
					SendOrderRegistrationResult(replaceMsg.Message2.ToExecutionMessage(), response.ErrorInfo, response.SecondOrderId);
					break;
				}

				case MessageTypes.OrderCancel:
				{
					// The cancelled volume from the response, cut to int, becomes the reported
					// balance.
					SendOrderCancelResult(((OrderCancelMessage)requestMessage).ToExecutionMessage(), response.ErrorInfo, (int)response.Volume);
					break;
				}

				case MessageTypes.OrderGroupCancel:
				{
					// A group cancel reports only errors; success sends nothing.
					if (response.ErrorInfo != null)
						SendOutError(new InvalidOperationException(LocalizedStrings.Str2734, response.ErrorInfo));
					break;
				}

				default:
					// Any other request type throws.
					throw new ArgumentOutOfRangeException();
			}
		}

		private void SendOrderRegistrationResult(ExecutionMessage message, Exception error, long orderId)
		{
			// Success needs a positive order id and no error. A successful result whose message
			// volume is 0 sends nothing.
			if (orderId > 0 && error == null)
			{
				if (message.Volume == 0)
					return;

				message.OrderId = orderId;
				message.OrderState = OrderStates.Active;

				SendOutMessage(message);
			}
			else
			{
				// A failure covers both a reported error and a missing order id. For example,
				// order id 0 with no error gets an error that names the original transaction id.
				message.OrderState = OrderStates.Failed;
				message.Error = error ?? new InvalidOperationException(LocalizedStrings.Str2735Params.Put(message.OriginalTransactionId));

				SendOutMessage(message);
			}
		}

		private void SendOrderReregistrationFail(OrderReplaceMessage message, Exception error)
		{
			// Reports the old order as failed under the replace request's transaction id.
			var responseMsg = new ExecutionMessage
			{
				SecurityId = message.SecurityId,
				OriginalTransactionId = message.TransactionId,
				OrderId = message.OldOrderId,
				ExecutionType = ExecutionTypes.Order,
				OrderState = OrderStates.Failed,
				Error = error,
			};

			SendOutMessage(responseMsg);
		}

		private void SendOrderCancelResult(ExecutionMessage message, Exception error, int balance)
		{
			// A cancel error marks the order Failed. Otherwise it is Done with the balance from
			// the response.
			if (error != null)
			{
				message.OrderState = OrderStates.Failed;
				message.Error = error;
				SendOutMessage(message);
			}
			else
			{
				message.Balance = balance;
				message.OrderState = OrderStates.Done;
				SendOutMessage(message);
			}
		}
	}
}
