/*
 * Translates between StockSharp market-data messages and FIX 4.4 messages of the QUIK Lua FIX
 * server. Outgoing lookups become one SecurityListRequest for all securities, and outgoing
 * subscriptions become MarketDataRequests whose MDReqID is the subscription's transaction id,
 * which is remembered in _subscriptions. Incoming security definitions become SecurityMessages
 * plus optional Level1 values, and full snapshots become order books or best quotes depending on
 * which stored subscriptions match. Incremental refreshes become tick trades, and rejects drop the
 * subscription and report an error. The subscription dictionary is the only shared state, and
 * every access to it holds its lock.
 */
namespace StockSharp.Quik.Lua
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;

	using Ecng.Common;

	using QuickFix.Fields;
	using QuickFix.FIX44;

	using StockSharp.Fix;
	using StockSharp.Messages;

	using Message = StockSharp.Messages.Message;
	using SecurityTypes = StockSharp.Messages.SecurityTypes;

	/// <summary>
	/// The market-data link to the QUIK terminal's Lua FIX server: securities, level1, order books and tick trades.
	/// </summary>
	public class LuaFixMarketDataMessageAdapter : FixMessageAdapter
	{
		/// <summary>
		/// User-defined tags of the Lua FIX server.
		/// </summary>
		internal const int VolatilityTag = 5001, UnderlyingTag = 5002, StepPriceTag = 5003, PriceStepTag = 5004, TheorPriceTag = 5005, BidsCountTag = 5006, AsksCountTag = 5007;

		/// <summary>
		/// Keyed by the transaction id sent as MDReqID. Entries are removed by unsubscribes and
		/// rejects, and snapshots read this dictionary to decide between order book and Level1
		/// output.
		/// </summary>
		private readonly Dictionary<long, MarketDataMessage> _subscriptions = new Dictionary<long, MarketDataMessage>();

		/// <summary>
		/// Initializes a new instance of the <see cref="LuaFixMarketDataMessageAdapter"/>.
		/// </summary>
		public LuaFixMarketDataMessageAdapter(IdGenerator transactionIdGenerator)
			: base(transactionIdGenerator)
		{
			AddSupportedMessage(MessageTypes.SecurityLookup);
			AddSupportedMessage(MessageTypes.MarketData);
		}

		/// <summary>
		/// Request all securities after the logon.
		/// </summary>
		public bool RequestAllSecurities { get; set; }

		/// <inheritdoc />
		protected override void OnLoggedOn()
		{
			// A lookup with a fresh transaction id is issued only when the flag is set. It is the
			// same message a caller could send, so it ends up as a SecurityListRequest.
			if (RequestAllSecurities)
				SendInMessage(new SecurityLookupMessage { TransactionId = TransactionIdGenerator.GetNextId() });
		}

		/// <inheritdoc />
		protected override void OnSendFixMessage(Message message)
		{
			switch (message)
			{
				case SecurityLookupMessage lookup:
				{
					// Any criteria in the lookup are not forwarded: the server is always asked for
					// all securities, and the lookup's transaction id becomes SecurityReqID.
					var request = new SecurityListRequest(new SecurityReqID(lookup.TransactionId.To<string>()), new SecurityListRequestType(SecurityListRequestType.ALL_SECURITIES));
					Send(request);
					break;
				}

				case MarketDataMessage md:
				{
					long reqId;

					lock (_subscriptions)
					{
						// A subscribe stores the message under its own transaction id. An
						// unsubscribe finds the stored subscription by security and data type and
						// reuses that id, so the server can match the cancel to the earlier
						// request.
						if (md.IsSubscribe)
							_subscriptions[reqId = md.TransactionId] = md;
						else
						{
							reqId = _subscriptions.FirstOrDefault(p => p.Value.SecurityId.Equals(md.SecurityId) && p.Value.DataType == md.DataType).Key;
							_subscriptions.Remove(reqId);
						}
					}

					// In FIX, MarketDepth 0 asks for the full book. The request type switches
					// between snapshot plus updates and disabling them.
					var request = new MarketDataRequest(new MDReqID(reqId.To<string>()), new SubscriptionRequestType(md.IsSubscribe ? SubscriptionRequestType.SNAPSHOT_PLUS_UPDATES : SubscriptionRequestType.DISABLE_PREVIOUS_SNAPSHOT_PLUS_UPDATE_REQUEST), new MarketDepth(0));

					// Level1 and order books both ask for bid and offer entries, because the
					// snapshot handler derives Level1 from the book. Any other data type throws.
					var types = md.DataType switch
					{
						MarketDataTypes.Trades => new[] { MDEntryType.TRADE },
						MarketDataTypes.Level1 or MarketDataTypes.MarketDepth => new[] { MDEntryType.BID, MDEntryType.OFFER },
						_ => throw new NotSupportedException($"Market data {md.DataType} is not served."),
					};

					foreach (var type in types)
					{
						var group = new MarketDataRequest.NoMDEntryTypesGroup();
						group.Set(new MDEntryType(type));
						request.AddGroup(group);
					}

					// Security code and board travel as Symbol and SecurityExchange, the same pair
					// that incoming messages are read back from.
					var sym = new MarketDataRequest.NoRelatedSymGroup();
					sym.Set(new Symbol(md.SecurityId.SecurityCode));
					sym.Set(new SecurityExchange(md.SecurityId.BoardCode));
					request.AddGroup(sym);

					Send(request);
					break;
				}
			}
		}

		/// <summary>
		/// Returns null when the tag is absent and otherwise parses with the invariant culture, so
		/// "12.5" always means twelve and a half. A present but non-numeric value throws.
		/// </summary>
		private static decimal? GetDecimal(QuickFix.FieldMap map, int tag)
			=> map.IsSetField(tag) ? decimal.Parse(map.GetString(tag), CultureInfo.InvariantCulture) : null;

		private static DateTimeOffset GetTime(QuickFix.FieldMap map)
		{
			// Falls back to the local current time when either the date or the time tag is
			// missing. Otherwise the two are joined, as in yyyyMMdd plus 10:30:00.250, read as UTC
			// with or without milliseconds, and converted to local time.
			if (!map.IsSetField(Tags.MDEntryDate) || !map.IsSetField(Tags.MDEntryTime))
				return DateTimeOffset.Now;

			var text = map.GetString(Tags.MDEntryDate) + " " + map.GetString(Tags.MDEntryTime);
			return DateTimeOffset.ParseExact(text, new[] { "yyyyMMdd HH:mm:ss.fff", "yyyyMMdd HH:mm:ss" }, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal).ToLocalTime();
		}

		/// <inheritdoc />
		protected override void OnFixMessage(QuickFix.Message message)
		{
			switch (message)
			{
				case SecurityDefinition def:
				{
					// Symbol and SecurityExchange must be present, and every other field stays
					// null when its tag is absent. PutOrCall "1" maps to a call and any other
					// value to a put, and MaturityDate is read as a local date.
					var secMsg = new SecurityMessage
					{
						SecurityId = new SecurityId { SecurityCode = def.GetString(Tags.Symbol), BoardCode = def.GetString(Tags.SecurityExchange) },
						Name = def.IsSetField(Tags.SecurityDesc) ? def.GetString(Tags.SecurityDesc) : null,
						SecurityType = def.IsSetField(Tags.SecurityType) ? ToSecurityType(def.GetString(Tags.SecurityType)) : null,
						Strike = GetDecimal(def, Tags.StrikePrice),
						OptionType = def.IsSetField(Tags.PutOrCall) ? (def.GetString(Tags.PutOrCall) == "1" ? OptionTypes.Call : OptionTypes.Put) : null,
						ExpiryDate = def.IsSetField(Tags.MaturityDate) ? DateTimeOffset.ParseExact(def.GetString(Tags.MaturityDate), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal) : null,
						UnderlyingSecurityCode = def.IsSetField(UnderlyingTag) ? def.GetString(UnderlyingTag) : null,
						PriceStep = GetDecimal(def, PriceStepTag),
						StepPrice = GetDecimal(def, StepPriceTag),
					};

					SendOutMessage(secMsg);

					// Volatility and theoretical price arrive in custom tags of the definition.
					// They are passed on as a separate Level1 message stamped with the local time,
					// which is sent only if at least one of them is present.
					var l1 = new Level1ChangeMessage { SecurityId = secMsg.SecurityId, ServerTime = DateTimeOffset.Now };

					if (GetDecimal(def, VolatilityTag) is decimal vol)
						l1.Add(Level1Fields.ImpliedVolatility, vol);

					if (GetDecimal(def, TheorPriceTag) is decimal theor)
						l1.Add(Level1Fields.TheorPrice, theor);

					if (l1.Changes.Count > 0)
						SendOutMessage(l1);

					break;
				}

				case MarketDataSnapshotFullRefresh snapshot:
				{
					var secId = new SecurityId { SecurityCode = snapshot.GetString(Tags.Symbol), BoardCode = snapshot.GetString(Tags.SecurityExchange) };
					var bids = new List<QuoteChange>();
					var asks = new List<QuoteChange>();
					decimal? openInterest = null;
					var time = DateTimeOffset.Now;

					// FIX repeating groups are numbered from 1, hence the inclusive loop. A
					// missing price or size counts as 0, entry types other than bid, offer and
					// open interest are ignored, and open interest is carried in the price field.
					for (var i = 1; i <= snapshot.NoMDEntries.getValue(); i++)
					{
						var entry = snapshot.GetGroup(i, Tags.NoMDEntries);
						var price = GetDecimal(entry, Tags.MDEntryPx) ?? 0;
						var volume = GetDecimal(entry, Tags.MDEntrySize) ?? 0;

						switch (entry.GetChar(Tags.MDEntryType))
						{
							case MDEntryType.BID:
								bids.Add(new QuoteChange(Sides.Buy, price, volume));
								break;
							case MDEntryType.OFFER:
								asks.Add(new QuoteChange(Sides.Sell, price, volume));
								break;
							case MDEntryType.OPEN_INTEREST:
								openInterest = price;
								break;
						}
					}

					MarketDataMessage[] subscriptions;

					lock (_subscriptions)
					{
						// If the snapshot echoes an MDReqID that is still stored, only that
						// subscription is served. Otherwise every stored subscription for the
						// security is served, so one snapshot can yield both a book and a Level1
						// message, while matching trade subscriptions produce nothing here.
						subscriptions = snapshot.IsSetField(Tags.MDReqID) && _subscriptions.TryGetValue(snapshot.GetString(Tags.MDReqID).To<long>(), out var sub)
							? new[] { sub }
							: _subscriptions.Values.Where(s => s.SecurityId.Equals(secId)).ToArray();
					}

					foreach (var sub in subscriptions)
					{
						if (sub.DataType == MarketDataTypes.MarketDepth)
						{
							SendOutMessage(new QuoteChangeMessage { SecurityId = secId, ServerTime = time, Bids = bids.ToArray(), Asks = asks.ToArray() });
						}
						else if (sub.DataType == MarketDataTypes.Level1)
						{
							var l1 = new Level1ChangeMessage { SecurityId = secId, ServerTime = time };
							// The best bid is the highest bid price and the best ask the lowest
							// ask price, whatever order the server sent them in. For example, bids
							// 101@5 and 100@3 give BestBidPrice 101 and BestBidVolume 5.
							var bestBid = bids.OrderByDescending(q => q.Price).FirstOrDefault();
							var bestAsk = asks.OrderBy(q => q.Price).FirstOrDefault();

							if (bestBid != null)
								l1.Add(Level1Fields.BestBidPrice, bestBid.Price).Add(Level1Fields.BestBidVolume, bestBid.Volume);

							if (bestAsk != null)
								l1.Add(Level1Fields.BestAskPrice, bestAsk.Price).Add(Level1Fields.BestAskVolume, bestAsk.Volume);

							if (openInterest != null)
								l1.Add(Level1Fields.OpenInterest, openInterest.Value);

							// The counts come from custom tags on the snapshot itself and are
							// truncated to int.
							if (GetDecimal(snapshot, BidsCountTag) is decimal bidsCount)
								l1.Add(Level1Fields.BidsCount, (int)bidsCount);

							if (GetDecimal(snapshot, AsksCountTag) is decimal asksCount)
								l1.Add(Level1Fields.AsksCount, (int)asksCount);

							SendOutMessage(l1);
						}
					}

					break;
				}

				case MarketDataIncrementalRefresh refresh:
				{
					for (var i = 1; i <= refresh.NoMDEntries.getValue(); i++)
					{
						var entry = refresh.GetGroup(i, Tags.NoMDEntries);

						// Only trade entries become ticks. Each entry carries its own Symbol and
						// SecurityExchange, so one refresh can hold trades of several securities.
						// MDEntryID, when present, is converted to long and so must be numeric.
						if (entry.GetChar(Tags.MDEntryType) != MDEntryType.TRADE)
							continue;

						SendOutMessage(new ExecutionMessage
						{
							ExecutionType = ExecutionTypes.Tick,
							SecurityId = new SecurityId { SecurityCode = entry.GetString(Tags.Symbol), BoardCode = entry.GetString(Tags.SecurityExchange) },
							TradeId = entry.IsSetField(Tags.MDEntryID) ? entry.GetString(Tags.MDEntryID).To<long>() : null,
							TradePrice = GetDecimal(entry, Tags.MDEntryPx),
							Volume = GetDecimal(entry, Tags.MDEntrySize),
							ServerTime = GetTime(entry),
						});
					}

					break;
				}

				case MarketDataRequestReject reject:
				{
					// The rejected MDReqID is the subscription's transaction id. Its entry is
					// removed, so later snapshots no longer match it.
					var reqId = reject.GetString(Tags.MDReqID).To<long>();
					MarketDataMessage sub;

					lock (_subscriptions)
					{
						if (_subscriptions.TryGetValue(reqId, out sub))
							_subscriptions.Remove(reqId);
					}

					var text = reject.IsSetField(Tags.Text) ? reject.GetString(Tags.Text) : "The subscription was refused.";

					// The error goes back as a MarketDataMessage whose OriginalTransactionId is
					// the request id. When that id is not stored, the security is left at default
					// and the data type is Level1.
					SendOutMessage(new MarketDataMessage
					{
						SecurityId = sub?.SecurityId ?? default,
						DataType = sub?.DataType ?? MarketDataTypes.Level1,
						OriginalTransactionId = reqId,
						Error = new InvalidOperationException(text),
					});

					break;
				}
			}
		}

		/// <summary>
		/// Maps FIX SecurityType codes: common and preferred stock both become Stock, and unknown
		/// codes give null, so the security type stays unset.
		/// </summary>
		private static SecurityTypes? ToSecurityType(string type)
		{
			return type switch
			{
				"FUT" => SecurityTypes.Future,
				"OPT" => SecurityTypes.Option,
				"CS" or "PS" => SecurityTypes.Stock,
				"INDEX" => SecurityTypes.Index,
				"FOR" => SecurityTypes.Currency,
				_ => null,
			};
		}
	}
}
