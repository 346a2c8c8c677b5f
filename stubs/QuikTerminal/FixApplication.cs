// Stand-in for the QUIK terminal's Lua FIX server: the market-data and transaction sessions.
namespace QuikTerminal
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using System.Threading;

	using QuickFix;
	using QuickFix.Fields;

	using FIX44 = QuickFix.FIX44;

	/// <summary>
	/// Answers the client on both FIX sessions and streams books and trades to market-data subscriptions.
	/// </summary>
	internal sealed class FixApplication : IApplication
	{
		public const string MarketDataCompId = "StockSharpMD";
		public const string TransactionCompId = "StockSharpTS";
		public const string Login = "quik";

		private sealed class Subscription
		{
			public string ReqId;
			public Instrument Instrument;
			public bool Bids;
			public bool Offers;
			public bool Trades;
			public SessionID Session;
		}

		private readonly List<Instrument> _instruments;
		private readonly List<Account> _accounts;
		private readonly List<Subscription> _subscriptions = new List<Subscription>();
		private readonly ManualResetEventSlim _stopped = new ManualResetEventSlim(false);
		private Thread _feed;
		private long _tradeId;
		private long _responseId;

		public FixApplication(List<Instrument> instruments, List<Account> accounts)
		{
			_instruments = instruments;
			_accounts = accounts;
		}

		public void StartFeed()
		{
			_stopped.Reset();
			_feed = new Thread(() =>
			{
				// Books and trades sent here are random values generated every 250 ms, not
				// exchange data as a QUIK terminal sends.
				while (!_stopped.Wait(250))
					Tick();
			}) { IsBackground = true, Name = "QuikTerminal feed" };
			_feed.Start();
		}

		public void StopFeed()
		{
			_stopped.Set();
			_feed?.Join();
			_feed = null;

			lock (_subscriptions)
				_subscriptions.Clear();
		}

		public void OnCreate(SessionID sessionID)
		{
		}

		public void OnLogon(SessionID sessionID)
		{
			if (sessionID.SenderCompID != TransactionCompId)
				return;

			foreach (var account in _accounts)
			{
				var report = new FIX44.CollateralReport();
				report.CollRptID = new CollRptID(account.Name + "-" + Interlocked.Increment(ref _responseId));
				report.CollStatus = new CollStatus(CollStatus.ASSIGNED);
				report.Account = new QuickFix.Fields.Account(account.Name);
				report.TotalNetValue = new TotalNetValue(account.Money);
				report.Currency = new Currency("RUB");
				Send(report, sessionID);
			}
		}

		public void OnLogout(SessionID sessionID)
		{
			lock (_subscriptions)
				_subscriptions.RemoveAll(s => s.Session.Equals(sessionID));
		}

		public void ToAdmin(Message message, SessionID sessionID)
		{
		}

		public void FromAdmin(Message message, SessionID sessionID)
		{
			if (message.Header.GetString(Tags.MsgType) != MsgType.LOGON)
				return;

			var user = message.IsSetField(Tags.Username) ? message.GetString(Tags.Username) : null;
			var password = message.IsSetField(Tags.Password) ? message.GetString(Tags.Password) : null;

			if (user != Login || password != Login)
				throw new RejectLogon("wrong user name or password");
		}

		public void ToApp(Message message, SessionID sessionID)
		{
		}

		public void FromApp(Message message, SessionID sessionID)
		{
			var type = message.Header.GetString(Tags.MsgType);

			if (sessionID.SenderCompID == MarketDataCompId)
			{
				if (type == MsgType.SECURITY_LIST_REQUEST)
					SendSecurities(message, sessionID);
				else if (type == MsgType.MARKET_DATA_REQUEST)
					OnMarketDataRequest(message, sessionID);
			}
			else if (type == MsgType.NEWORDERSINGLE)
				RejectOrder(message, sessionID);
		}

		private void SendSecurities(Message request, SessionID sessionID)
		{
			var reqId = request.GetString(Tags.SecurityReqID);
			var responseId = Interlocked.Increment(ref _responseId).ToString(CultureInfo.InvariantCulture);

			foreach (var instrument in _instruments)
			{
				var definition = new FIX44.SecurityDefinition();
				definition.SecurityReqID = new SecurityReqID(reqId);
				definition.SecurityResponseID = new SecurityResponseID(responseId);
				definition.SecurityResponseType = new SecurityResponseType(SecurityResponseType.LIST_OF_SECURITIES_RETURNED_PER_REQUEST);
				definition.Symbol = new Symbol(instrument.Code);
				definition.SecurityExchange = new SecurityExchange(instrument.Board);
				definition.SecurityType = new SecurityType(ToSecurityType(instrument.Type));

				if (instrument.Type == "option")
				{
					definition.StrikePrice = new StrikePrice(instrument.Strike);
					definition.PutOrCall = new PutOrCall(instrument.OptionType == "call" ? PutOrCall.CALL : PutOrCall.PUT);
					definition.MaturityDate = new MaturityDate(instrument.Expiry);
					definition.SetField(new DecimalField(5005, instrument.Price));
				}

				if (instrument.Volatility != 0)
					definition.SetField(new DecimalField(5001, instrument.Volatility));

				if (!string.IsNullOrEmpty(instrument.Underlying))
					definition.SetField(new StringField(5002, instrument.Underlying));

				definition.SetField(new DecimalField(5003, instrument.StepPrice));
				definition.SetField(new DecimalField(5004, instrument.PriceStep));
				Send(definition, sessionID);
			}

			var end = new FIX44.SecurityList();
			end.SecurityReqID = new SecurityReqID(reqId);
			end.SecurityResponseID = new SecurityResponseID(responseId);
			end.SecurityRequestResult = new SecurityRequestResult(SecurityRequestResult.VALID_REQUEST);
			end.TotNoRelatedSym = new TotNoRelatedSym(_instruments.Count);
			Send(end, sessionID);
		}

		private static string ToSecurityType(string type)
		{
			switch (type)
			{
				case "future":
					return "FUT";
				case "option":
					return "OPT";
				case "index":
					return "INDEX";
				default:
					return "CS";
			}
		}

		private void OnMarketDataRequest(Message request, SessionID sessionID)
		{
			var reqId = request.GetString(Tags.MDReqID);
			var action = request.GetChar(Tags.SubscriptionRequestType);
			var targets = new List<string>();

			for (var i = 1; i <= (request.IsSetField(Tags.NoRelatedSym) ? request.GetInt(Tags.NoRelatedSym) : 0); i++)
			{
				var group = request.GetGroup(i, Tags.NoRelatedSym);
				var board = group.IsSetField(Tags.SecurityExchange) ? group.GetString(Tags.SecurityExchange) : string.Empty;
				targets.Add(group.GetString(Tags.Symbol) + "@" + board);
			}

			if (action == SubscriptionRequestType.DISABLE_PREVIOUS_SNAPSHOT_PLUS_UPDATE_REQUEST)
			{
				lock (_subscriptions)
				{
					if (_subscriptions.RemoveAll(s => s.ReqId == reqId && s.Session.Equals(sessionID)) == 0)
						_subscriptions.RemoveAll(s => targets.Contains(s.Instrument.Id) && s.Session.Equals(sessionID));
				}

				return;
			}

			var kinds = new List<char>();

			for (var i = 1; i <= (request.IsSetField(Tags.NoMDEntryTypes) ? request.GetInt(Tags.NoMDEntryTypes) : 0); i++)
				kinds.Add(request.GetGroup(i, Tags.NoMDEntryTypes).GetChar(Tags.MDEntryType));

			foreach (var target in targets)
			{
				var instrument = _instruments.FirstOrDefault(s => s.Id == target);

				if (instrument == null)
				{
					var reject = new FIX44.MarketDataRequestReject(new MDReqID(reqId));
					reject.Text = new Text("unknown security " + target);
					Send(reject, sessionID);
					continue;
				}

				var subscription = new Subscription
				{
					ReqId = reqId,
					Instrument = instrument,
					Bids = kinds.Contains(MDEntryType.BID),
					Offers = kinds.Contains(MDEntryType.OFFER),
					Trades = kinds.Contains(MDEntryType.TRADE),
					Session = sessionID,
				};

				Send(CreateBook(subscription), sessionID);

				if (action == SubscriptionRequestType.SNAPSHOT_PLUS_UPDATES)
				{
					lock (_subscriptions)
						_subscriptions.Add(subscription);
				}
			}
		}

		private void RejectOrder(Message order, SessionID sessionID)
		{
			var report = new FIX44.ExecutionReport();
			report.OrderID = new OrderID("0");
			report.ExecID = new ExecID("rej-" + Interlocked.Increment(ref _responseId));
			report.ExecType = new ExecType(ExecType.REJECTED);
			report.OrdStatus = new OrdStatus(OrdStatus.REJECTED);
			report.Side = new Side(order.IsSetField(Tags.Side) ? order.GetChar(Tags.Side) : Side.BUY);
			report.LeavesQty = new LeavesQty(0);
			report.CumQty = new CumQty(0);
			report.AvgPx = new AvgPx(0);

			if (order.IsSetField(Tags.ClOrdID))
				report.ClOrdID = new ClOrdID(order.GetString(Tags.ClOrdID));

			if (order.IsSetField(Tags.Symbol))
				report.Symbol = new Symbol(order.GetString(Tags.Symbol));

			report.Text = new Text("orders are not accepted by the stand-in");
			Send(report, sessionID);
		}

		private static FIX44.MarketDataSnapshotFullRefresh CreateBook(Subscription subscription)
		{
			var instrument = subscription.Instrument;
			var book = new FIX44.MarketDataSnapshotFullRefresh();
			book.MDReqID = new MDReqID(subscription.ReqId);
			book.Symbol = new Symbol(instrument.Code);
			book.SecurityExchange = new SecurityExchange(instrument.Board);

			decimal bid, ask, openInterest;

			lock (instrument)
			{
				bid = instrument.Bid;
				ask = instrument.Ask;
				openInterest = instrument.OpenInterest;
			}

			for (var i = 0; i < Instrument.Depth && subscription.Bids; i++)
				AddLevel(book, MDEntryType.BID, bid - i * instrument.PriceStep);

			for (var i = 0; i < Instrument.Depth && subscription.Offers; i++)
				AddLevel(book, MDEntryType.OFFER, ask + i * instrument.PriceStep);

			var interest = new FIX44.MarketDataSnapshotFullRefresh.NoMDEntriesGroup();
			interest.MDEntryType = new MDEntryType(MDEntryType.OPEN_INTEREST);
			interest.MDEntryPx = new MDEntryPx(openInterest);
			book.AddGroup(interest);

			book.SetField(new IntField(5006, subscription.Bids ? Instrument.Depth : 0));
			book.SetField(new IntField(5007, subscription.Offers ? Instrument.Depth : 0));
			return book;
		}

		private static void AddLevel(FIX44.MarketDataSnapshotFullRefresh book, char side, decimal price)
		{
			var level = new FIX44.MarketDataSnapshotFullRefresh.NoMDEntriesGroup();
			level.MDEntryType = new MDEntryType(side);
			level.MDEntryPx = new MDEntryPx(price);
			level.MDEntrySize = new MDEntrySize(Random.Shared.Next(1, 51));
			book.AddGroup(level);
		}

		private void Tick()
		{
			List<Subscription> subscriptions;

			lock (_subscriptions)
				subscriptions = _subscriptions.ToList();

			foreach (var group in subscriptions.GroupBy(s => s.Instrument))
			{
				var instrument = group.Key;
				FIX44.MarketDataIncrementalRefresh.NoMDEntriesGroup[] trades = null;
				var now = DateTime.UtcNow;

				lock (instrument)
				{
					instrument.Move(Random.Shared);

					if (group.Any(s => s.Trades) && Random.Shared.Next(2) == 0)
					{
						trades = new FIX44.MarketDataIncrementalRefresh.NoMDEntriesGroup[Random.Shared.Next(1, 4)];

						for (var i = 0; i < trades.Length; i++)
						{
							var trade = new FIX44.MarketDataIncrementalRefresh.NoMDEntriesGroup();
							trade.MDUpdateAction = new MDUpdateAction(MDUpdateAction.NEW);
							trade.MDEntryType = new MDEntryType(MDEntryType.TRADE);
							trade.Symbol = new Symbol(instrument.Code);
							trade.SecurityExchange = new SecurityExchange(instrument.Board);
							trade.MDEntryPx = new MDEntryPx(instrument.TradePrice(Random.Shared));
							trade.MDEntrySize = new MDEntrySize(Random.Shared.Next(1, 21));
							trade.MDEntryID = new MDEntryID(Interlocked.Increment(ref _tradeId).ToString(CultureInfo.InvariantCulture));
							trade.SetField(new StringField(Tags.MDEntryDate, now.ToString("yyyyMMdd", CultureInfo.InvariantCulture)));
							trade.SetField(new StringField(Tags.MDEntryTime, now.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture)));
							trades[i] = trade;
						}
					}
				}

				foreach (var subscription in group)
				{
					if (subscription.Bids || subscription.Offers)
						Send(CreateBook(subscription), subscription.Session);

					if (subscription.Trades && trades != null)
					{
						var refresh = new FIX44.MarketDataIncrementalRefresh();
						refresh.MDReqID = new MDReqID(subscription.ReqId);

						foreach (var trade in trades)
							refresh.AddGroup(trade);

						Send(refresh, subscription.Session);
					}
				}
			}
		}

		private static void Send(Message message, SessionID sessionID)
		{
			try
			{
				Session.SendToTarget(message, sessionID);
			}
			catch (SessionNotFound)
			{
			}
		}
	}
}
