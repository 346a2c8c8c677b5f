namespace StockSharp.Algo
{
	using System;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;

	using Ecng.Collections;
	using Ecng.Common;

	using StockSharp.BusinessEntities;
	using StockSharp.Logging;
	using StockSharp.Messages;

	/// <summary>
	/// Connection states.
	/// </summary>
	public enum ConnectionStates
	{
		/// <summary>
		/// Not connected.
		/// </summary>
		Disconnected,

		/// <summary>
		/// Disconnecting.
		/// </summary>
		Disconnecting,

		/// <summary>
		/// Connecting.
		/// </summary>
		Connecting,

		/// <summary>
		/// Connected.
		/// </summary>
		Connected,

		/// <summary>
		/// The last connection failed.
		/// </summary>
		Failed,
	}

	/// <summary>
	/// A connection to a trading system through message adapters. The adapters' messages are turned
	/// into entities and events on one connector thread, in their order.
	/// </summary>
	public class Connector : BaseLogReceiver, ITrader
	{
		private readonly BlockingCollection<Action> _actions = new BlockingCollection<Action>();
		private readonly object _lock = new object();
		private readonly Dictionary<string, Security> _securities = new Dictionary<string, Security>();
		private readonly Dictionary<object, Security> _nativeSecurities = new Dictionary<object, Security>();
		private readonly Dictionary<object, List<Message>> _nativeMessages = new Dictionary<object, List<Message>>();
		private readonly Dictionary<Security, SecurityId> _securityIds = new Dictionary<Security, SecurityId>();
		private readonly Dictionary<string, Portfolio> _portfolios = new Dictionary<string, Portfolio>();
		private readonly Dictionary<Security, MarketDepth> _depths = new Dictionary<Security, MarketDepth>();
		private readonly Dictionary<long, Order> _orders = new Dictionary<long, Order>();
		private readonly List<MyTrade> _myTrades = new List<MyTrade>();
		private readonly List<Security> _registeredSecurities = new List<Security>();
		private readonly List<Security> _registeredTrades = new List<Security>();
		private readonly List<Security> _registeredDepths = new List<Security>();
		private readonly List<Portfolio> _registeredPortfolios = new List<Portfolio>();
		private Thread _thread;
		private DateTime _lastMarketTimeChange;

		/// <summary>
		/// Initializes a new instance of the <see cref="Connector"/>.
		/// </summary>
		public Connector()
		{
			TransactionIdGenerator = new MillisecondIncrementalIdGenerator();
			Adapter = new BasketMessageAdapter(TransactionIdGenerator);
			Adapter.NewOutMessage += m => Post(() => OnProcessMessage(m));
		}

		/// <summary>
		/// The generator of request ids.
		/// </summary>
		public IdGenerator TransactionIdGenerator { get; }

		/// <summary>
		/// The adapter that holds the connector's inner adapters.
		/// </summary>
		public BasketMessageAdapter Adapter { get; }

		/// <summary>
		/// The connection state.
		/// </summary>
		public ConnectionStates ConnectionState { get; private set; }

		/// <summary>
		/// Whether level1 changes update the securities' best quotes too.
		/// </summary>
		public bool UpdateSecurityByLevel1 { get; set; } = true;

		/// <summary>
		/// How much market time passes between <see cref="MarketTimeChanged"/> events.
		/// </summary>
		public TimeSpan MarketTimeChangedInterval { get; set; } = TimeSpan.FromMinutes(1);

		#region events

		/// <inheritdoc />
		public event Action Connected;

		/// <inheritdoc />
		public event Action Disconnected;

		/// <summary>
		/// Raised when the connection fails or breaks.
		/// </summary>
		public event Action<Exception> ConnectionError;

		/// <summary>
		/// Raised for an error that belongs to no request.
		/// </summary>
		public event Action<Exception> Error;

		/// <summary>
		/// Raised for each new security.
		/// </summary>
		public event Action<Security> NewSecurity;

		/// <inheritdoc />
		public event Action<IEnumerable<Security>> NewSecurities;

		/// <inheritdoc />
		public event Action<IEnumerable<Security>> SecuritiesChanged;

		/// <summary>
		/// Raised for each level1 change: the security, the changes, the server time and the local time.
		/// </summary>
		public event Action<Security, IEnumerable<KeyValuePair<Level1Fields, object>>, DateTimeOffset, DateTimeOffset> ValuesChanged;

		/// <summary>
		/// Raised for each new portfolio.
		/// </summary>
		public event Action<Portfolio> NewPortfolio;

		/// <summary>
		/// Raised for new portfolios.
		/// </summary>
		public event Action<IEnumerable<Portfolio>> NewPortfolios;

		/// <inheritdoc />
		public event Action<IEnumerable<Portfolio>> PortfoliosChanged;

		/// <inheritdoc />
		public event Action<IEnumerable<Position>> PositionsChanged;

		/// <summary>
		/// Raised for each new tick trade.
		/// </summary>
		public event Action<Trade> NewTrade;

		/// <inheritdoc />
		public event Action<IEnumerable<Trade>> NewTrades;

		/// <summary>
		/// Raised for each new own trade.
		/// </summary>
		public event Action<MyTrade> NewMyTrade;

		/// <inheritdoc />
		public event Action<IEnumerable<MyTrade>> NewMyTrades;

		/// <inheritdoc />
		public event Action<IEnumerable<Order>> NewOrders;

		/// <inheritdoc />
		public event Action<IEnumerable<Order>> OrdersChanged;

		/// <inheritdoc />
		public event Action<IEnumerable<OrderFail>> OrdersFailed;

		/// <inheritdoc />
		public event Action<IEnumerable<Order>> NewStopOrders;

		/// <inheritdoc />
		public event Action<IEnumerable<Order>> StopOrdersChanged;

		/// <inheritdoc />
		public event Action<IEnumerable<OrderFail>> StopOrdersFailed;

		/// <inheritdoc />
		public event Action<IEnumerable<MarketDepth>> QuotesChanged;

		/// <inheritdoc />
		public event Action MarketTimeChanged;

		/// <summary>
		/// Raised for each candle of the adapters (for the candle managers).
		/// </summary>
		internal event Action<Security, CandleMessage> CandleReceived;

		#endregion

		/// <inheritdoc />
		public IEnumerable<Security> Securities { get { lock (_lock) return _securities.Values.ToArray(); } }

		/// <summary>
		/// All portfolios received.
		/// </summary>
		public IEnumerable<Portfolio> Portfolios { get { lock (_lock) return _portfolios.Values.ToArray(); } }

		/// <summary>
		/// All orders registered.
		/// </summary>
		public IEnumerable<Order> Orders { get { lock (_lock) return _orders.Values.ToArray(); } }

		/// <inheritdoc />
		public IEnumerable<MyTrade> MyTrades { get { lock (_lock) return _myTrades.ToArray(); } }

		/// <inheritdoc />
		public IEnumerable<Security> RegisteredSecurities { get { lock (_lock) return _registeredSecurities.ToArray(); } }

		/// <inheritdoc />
		public IEnumerable<Security> RegisteredTrades { get { lock (_lock) return _registeredTrades.ToArray(); } }

		/// <inheritdoc />
		public IEnumerable<Security> RegisteredMarketDepths { get { lock (_lock) return _registeredDepths.ToArray(); } }

		/// <inheritdoc />
		public DateTime MarketTime { get; private set; }

		/// <inheritdoc />
		public bool IsExportStarted { get; private set; }

		/// <inheritdoc />
		public void StartExport()
		{
			IsExportStarted = true;
		}

		/// <summary>
		/// Stop the export of data.
		/// </summary>
		public void StopExport()
		{
			IsExportStarted = false;
		}

		/// <summary>
		/// Run the action on the connector thread, after the actions before it.
		/// </summary>
		protected void Post(Action action)
		{
			lock (_actions)
			{
				if (_thread == null)
				{
					_thread = new Thread(() =>
					{
						foreach (var a in _actions.GetConsumingEnumerable())
						{
							try
							{
								a();
							}
							catch (Exception ex)
							{
								this.AddErrorLog(ex);
								Error?.Invoke(ex);
							}
						}
					})
					{ IsBackground = true, Name = Name };

					_thread.Start();
				}

				if (!_actions.IsAddingCompleted)
					_actions.Add(action);
			}
		}

		/// <summary>
		/// Send a message to the adapters.
		/// </summary>
		public void SendInMessage(Message message)
		{
			Adapter.SendInMessage(message);
		}

		/// <inheritdoc />
		public void Connect()
		{
			lock (_lock)
			{
				if (ConnectionState is ConnectionStates.Connecting or ConnectionStates.Connected)
					return;

				ConnectionState = ConnectionStates.Connecting;
			}

			SendInMessage(new ConnectMessage());
		}

		/// <inheritdoc />
		public void Disconnect()
		{
			lock (_lock)
			{
				if (ConnectionState is ConnectionStates.Disconnected or ConnectionStates.Disconnecting)
					return;

				ConnectionState = ConnectionStates.Disconnecting;
			}

			SendInMessage(new DisconnectMessage());
		}

		/// <summary>
		/// The id of the security in messages (with the adapter's native and Plaza ids when it gave them).
		/// </summary>
		public SecurityId GetSecurityId(Security security)
		{
			if (security == null)
				throw new ArgumentNullException(nameof(security));

			lock (_lock)
			{
				if (_securityIds.TryGetValue(security, out var id))
					return id;
			}

			return new SecurityId { SecurityCode = security.Code, BoardCode = security.Board?.Code };
		}

		private void Subscribe(Security security, List<Security> list, MarketDataTypes type, bool isSubscribe)
		{
			if (security == null)
				throw new ArgumentNullException(nameof(security));

			lock (_lock)
			{
				if (isSubscribe)
				{
					if (list.Contains(security))
						return;

					list.Add(security);
				}
				else if (!list.Remove(security))
					return;
			}

			SendInMessage(new MarketDataMessage
			{
				SecurityId = GetSecurityId(security),
				DataType = type,
				IsSubscribe = isSubscribe,
				TransactionId = TransactionIdGenerator.GetNextId(),
			});
		}

		/// <inheritdoc />
		public void RegisterSecurity(Security security) => Subscribe(security, _registeredSecurities, MarketDataTypes.Level1, true);

		/// <inheritdoc />
		public void UnRegisterSecurity(Security security) => Subscribe(security, _registeredSecurities, MarketDataTypes.Level1, false);

		/// <inheritdoc />
		public void RegisterTrades(Security security) => Subscribe(security, _registeredTrades, MarketDataTypes.Trades, true);

		/// <inheritdoc />
		public void UnRegisterTrades(Security security) => Subscribe(security, _registeredTrades, MarketDataTypes.Trades, false);

		/// <inheritdoc />
		public void RegisterMarketDepth(Security security) => Subscribe(security, _registeredDepths, MarketDataTypes.MarketDepth, true);

		/// <inheritdoc />
		public void UnRegisterMarketDepth(Security security) => Subscribe(security, _registeredDepths, MarketDataTypes.MarketDepth, false);

		/// <summary>
		/// Subscribe to the portfolio's changes.
		/// </summary>
		public void RegisterPortfolio(Portfolio portfolio)
		{
			if (portfolio == null)
				throw new ArgumentNullException(nameof(portfolio));

			lock (_lock)
			{
				if (_registeredPortfolios.Contains(portfolio))
					return;

				_registeredPortfolios.Add(portfolio);
			}

			if (Adapter.InnerAdapters.Any(a => a.SupportedMessages.Contains(MessageTypes.Portfolio)))
				SendInMessage(new PortfolioMessage { PortfolioName = portfolio.Name, IsSubscribe = true });
		}

		/// <inheritdoc />
		public void RegisterOrder(Order order)
		{
			if (order == null)
				throw new ArgumentNullException(nameof(order));

			InitOrder(order);

			string error = null;

			if (order.Security == null)
				error = "The order has no security.";
			else if (order.Portfolio == null)
				error = "The order has no portfolio.";
			else if (order.Volume <= 0)
				error = "The order's volume is not positive.";
			else if (order.Type == OrderTypes.Limit && order.Price <= 0)
				error = "The limit order has no price.";

			if (error != null)
			{
				Post(() => OnOrderFailed(order, new InvalidOperationException(error)));
				return;
			}

			try
			{
				SendInMessage(new OrderRegisterMessage
				{
					TransactionId = order.TransactionId,
					SecurityId = GetSecurityId(order.Security),
					PortfolioName = order.Portfolio.Name,
					Side = order.Direction,
					OrderType = order.Type,
					Price = order.Price,
					Volume = order.Volume,
				});
			}
			catch (Exception ex)
			{
				Post(() => OnOrderFailed(order, ex));
			}
		}

		/// <summary>
		/// Give the order a transaction id and keep it, pending.
		/// </summary>
		private void InitOrder(Order order)
		{
			order.TransactionId = TransactionIdGenerator.GetNextId();
			order.Balance = order.Volume;
			order.Time = DateTimeOffset.Now;
			order.Trader = this;
			order.State = OrderStates.Pending;

			lock (_lock)
				_orders[order.TransactionId] = order;
		}

		/// <inheritdoc />
		public void CancelOrder(Order order)
		{
			if (order == null)
				throw new ArgumentNullException(nameof(order));

			SendInMessage(new OrderCancelMessage
			{
				TransactionId = TransactionIdGenerator.GetNextId(),
				OrderTransactionId = order.TransactionId,
				OrderId = order.Id,
				SecurityId = GetSecurityId(order.Security),
				PortfolioName = order.Portfolio?.Name,
			});
		}

		/// <summary>
		/// Build order books from the orders log.
		/// </summary>
		public virtual bool CreateDepthFromOrdersLog { get; set; }

		/// <summary>
		/// Build trades from the orders log.
		/// </summary>
		public virtual bool CreateTradesFromOrdersLog { get; set; }

		/// <summary>
		/// Whether an adapter replaces orders in one step.
		/// </summary>
		public bool IsSupportAtomicReRegister => Adapter.InnerAdapters.Any(a => a.SupportedMessages.Contains(MessageTypes.OrderReplace));

		/// <summary>
		/// Cancel the orders that match the filters (null matches any).
		/// </summary>
		public void CancelOrders(bool? isStopOrder = null, Portfolio portfolio = null, Sides? direction = null, ExchangeBoard board = null, Security security = null)
		{
			OnCancelOrders(TransactionIdGenerator.GetNextId(), isStopOrder, portfolio, direction, board, security);
		}

		/// <summary>
		/// Cancel the orders that match the filters in one request.
		/// </summary>
		protected virtual void OnCancelOrders(long transactionId, bool? isStopOrder = null, Portfolio portfolio = null, Sides? direction = null, ExchangeBoard board = null, Security security = null)
		{
			SendInMessage(new OrderGroupCancelMessage
			{
				TransactionId = transactionId,
				SecurityId = security == null ? default : GetSecurityId(security),
				SecurityType = security?.Type,
				PortfolioName = portfolio?.Name,
				Side = direction,
			});
		}

		/// <summary>
		/// Replace an order with a new one.
		/// </summary>
		public void ReRegisterOrder(Order oldOrder, Order newOrder)
		{
			if (oldOrder == null)
				throw new ArgumentNullException(nameof(oldOrder));

			if (newOrder == null)
				throw new ArgumentNullException(nameof(newOrder));

			// An atomic replace registers the new order in the same message.
			if (IsSupportAtomicReRegister)
				InitOrder(newOrder);

			OnReRegisterOrder(oldOrder, newOrder);
		}

		/// <summary>
		/// Replace an order: cancel it, then register the new one.
		/// </summary>
		protected virtual void OnReRegisterOrder(Order oldOrder, Order newOrder)
		{
			CancelOrder(oldOrder);
			RegisterOrder(newOrder);
		}

		/// <summary>
		/// Replace two orders, one after the other.
		/// </summary>
		protected virtual void OnReRegisterOrderPair(Order oldOrder1, Order newOrder1, Order oldOrder2, Order newOrder2)
		{
			OnReRegisterOrder(oldOrder1, newOrder1);
			OnReRegisterOrder(oldOrder2, newOrder2);
		}

		private void OnOrderFailed(Order order, Exception error)
		{
			order.State = OrderStates.Failed;
			this.AddErrorLog("Order {0} failed: {1}", order.TransactionId, error.Message);
			OrdersFailed?.Invoke(new[] { new OrderFail { Order = order, Error = error } });
		}

		/// <summary>
		/// Find the security by its message id; null when unknown.
		/// </summary>
		public Security GetSecurity(SecurityId securityId)
		{
			lock (_lock)
				return _securities.TryGetValue(securityId.ToString(), out var security) ? security : null;
		}

		/// <summary>
		/// The security with the id, made when new; <paramref name="isNew"/> tells which.
		/// </summary>
		protected Security GetOrCreateSecurity(SecurityId securityId, out bool isNew, Message message = null)
		{
			// An id with only the adapter's native id names a known security or none; the message of
			// none is kept until the security with that native id comes.
			if (securityId.SecurityCode == null && securityId.Native != null)
			{
				isNew = false;

				lock (_lock)
				{
					if (_nativeSecurities.TryGetValue(securityId.Native, out var known))
						return known;

					if (message != null)
						_nativeMessages.SafeAdd(securityId.Native).Add(message);

					return null;
				}
			}

			var id = securityId.ToString();

			lock (_lock)
			{
				isNew = !_securities.TryGetValue(id, out var security);

				if (isNew)
				{
					security = new Security
					{
						Id = id,
						Code = securityId.SecurityCode,
						Name = securityId.SecurityCode,
						Board = ExchangeBoard.GetBoard(securityId.BoardCode, c => new ExchangeBoard { Code = c, Exchange = new Exchange { Name = c } }),
						Trader = this,
					};

					_securities.Add(id, security);
				}

				return security;
			}
		}

		/// <summary>
		/// Add securities made elsewhere (history, emulation), raising the new-security events.
		/// </summary>
		protected void AddSecurities(IEnumerable<Security> securities)
		{
			foreach (var security in securities)
			{
				security.Trader = this;

				lock (_lock)
					_securities[security.Id] = security;

				NewSecurity?.Invoke(security);
				NewSecurities?.Invoke(new[] { security });
			}
		}

		/// <summary>
		/// The portfolio with the name, made and announced when new.
		/// </summary>
		protected Portfolio GetOrCreatePortfolio(string name, Func<Portfolio> create = null)
		{
			Portfolio portfolio;

			lock (_lock)
			{
				if (_portfolios.TryGetValue(name, out portfolio))
					return portfolio;

				portfolio = create?.Invoke() ?? new Portfolio { Name = name };
				portfolio.Trader = this;
				_portfolios.Add(name, portfolio);
			}

			NewPortfolio?.Invoke(portfolio);
			NewPortfolios?.Invoke(new[] { portfolio });
			return portfolio;
		}

		/// <summary>
		/// Turn a message of the adapters into entities and events (on the connector thread).
		/// </summary>
		protected virtual void OnProcessMessage(Message message)
		{
			switch (message)
			{
				case ConnectMessage connect:
				{
					if (connect.Error != null)
					{
						ConnectionState = ConnectionStates.Failed;
						this.AddErrorLog("Connection failed: {0}", connect.Error.Message);
						ConnectionError?.Invoke(connect.Error);
					}
					else if (ConnectionState != ConnectionStates.Connected)
					{
						ConnectionState = ConnectionStates.Connected;
						Connected?.Invoke();
					}

					break;
				}

				case DisconnectMessage disconnect:
				{
					var wasConnected = ConnectionState is ConnectionStates.Connected or ConnectionStates.Disconnecting;
					ConnectionState = ConnectionStates.Disconnected;

					if (disconnect.Error != null)
						ConnectionError?.Invoke(disconnect.Error);

					if (wasConnected)
						Disconnected?.Invoke();

					break;
				}

				case SecurityMessage secMsg:
				{
					var security = GetOrCreateSecurity(secMsg.SecurityId, out var isNew);
					List<Message> kept = null;

					if (!secMsg.Name.IsEmpty())
						security.Name = secMsg.Name;

					security.Type = secMsg.SecurityType ?? security.Type;
					security.MinStepSize = secMsg.PriceStep ?? security.MinStepSize;
					security.MinStepPrice = secMsg.StepPrice ?? security.MinStepPrice;
					security.ExpiryDate = secMsg.ExpiryDate ?? security.ExpiryDate;
					security.Strike = secMsg.Strike ?? security.Strike;
					security.OptionType = secMsg.OptionType ?? security.OptionType;
					security.UnderlyingSecurityId = secMsg.UnderlyingSecurityCode ?? security.UnderlyingSecurityId;

					if (secMsg.SecurityId.Native != null)
					{
						lock (_lock)
						{
							var fullId = secMsg.SecurityId;
							fullId.Plaza ??= _securityIds.TryGetValue(security, out var known) ? known.Plaza : null;
							_securityIds[security] = fullId;
							_nativeSecurities[fullId.Native] = security;
							_nativeMessages.Remove(fullId.Native, out kept);
						}
					}

					if (isNew)
					{
						NewSecurity?.Invoke(security);
						NewSecurities?.Invoke(new[] { security });
					}
					else
						SecuritiesChanged?.Invoke(new[] { security });

					kept?.ForEach(OnProcessMessage);
					break;
				}

				case Level1ChangeMessage l1:
				{
					var security = GetOrCreateSecurity(l1.SecurityId, out _, l1);

					if (security == null)
						break;

					ApplyLevel1(security, l1);
					UpdateMarketTime(l1.ServerTime);
					ValuesChanged?.Invoke(security, l1.Changes.ToArray(), l1.ServerTime, l1.LocalTime);
					SecuritiesChanged?.Invoke(new[] { security });
					break;
				}

				case QuoteChangeMessage quotes:
				{
					var security = GetOrCreateSecurity(quotes.SecurityId, out _, quotes);
					MarketDepth depth;

					if (security == null)
						break;

					lock (_lock)
					{
						if (!_depths.TryGetValue(security, out depth))
							_depths.Add(security, depth = new MarketDepth(security));
					}

					Quote ToQuote(QuoteChange q, Sides side) => new Quote { Security = security, OrderDirection = side, Price = q.Price, Volume = q.Volume };

					depth.Update(quotes.Bids.Select(q => ToQuote(q, Sides.Buy)).ToArray(), quotes.Asks.Select(q => ToQuote(q, Sides.Sell)).ToArray(), quotes.ServerTime);
					security.BestBid = depth.BestBid;
					security.BestAsk = depth.BestAsk;
					UpdateMarketTime(quotes.ServerTime);
					QuotesChanged?.Invoke(new[] { depth });
					SecuritiesChanged?.Invoke(new[] { security });
					break;
				}

				case ExecutionMessage exec:
					ProcessExecution(exec);
					break;

				case TimeMessage time:
					UpdateMarketTime(time.ServerTime);
					break;

				case CandleMessage candle:
					CandleReceived?.Invoke(GetSecurity(candle.SecurityId), candle);
					break;

				case PortfolioMessage pfMsg:
					GetOrCreatePortfolio(pfMsg.PortfolioName);
					break;

				case PortfolioChangeMessage pfChange:
				{
					var portfolio = GetOrCreatePortfolio(pfChange.PortfolioName);

					foreach (var change in pfChange.Changes)
					{
						if (change.Key == PositionChangeTypes.BeginValue)
							portfolio.BeginValue = change.Value.To<decimal>();
						else
							portfolio.CurrentValue = change.Value.To<decimal>();
					}

					PortfoliosChanged?.Invoke(new[] { portfolio });
					break;
				}

				case MarketDataMessage md when md.Error != null:
				{
					this.AddErrorLog("Subscription {0} {1} failed: {2}", md.SecurityId, md.DataType, md.Error.Message);
					break;
				}

				case ErrorMessage err:
				{
					this.AddErrorLog(err.Error);
					Error?.Invoke(err.Error);
					break;
				}
			}
		}

		private void ApplyLevel1(Security security, Level1ChangeMessage message)
		{
			foreach (var change in message.Changes)
			{
				switch (change.Key)
				{
					case Level1Fields.BidsCount:
						security.BidsCount = change.Value.To<int>();
						break;
					case Level1Fields.AsksCount:
						security.AsksCount = change.Value.To<int>();
						break;
					case Level1Fields.OpenInterest:
						security.OpenInterest = change.Value.To<decimal>();
						break;
					case Level1Fields.ImpliedVolatility:
						security.Volatility = change.Value.To<decimal>();
						break;
					case Level1Fields.TheorPrice:
						security.TheorPrice = change.Value.To<decimal>();
						break;
					case Level1Fields.PriceStep:
						security.MinStepSize = change.Value.To<decimal>();
						break;
					case Level1Fields.StepPrice:
						security.MinStepPrice = change.Value.To<decimal>();
						break;
				}
			}

			if (!UpdateSecurityByLevel1)
				return;

			var changes = message.Changes;

			if (changes.TryGetValue(Level1Fields.BestBidPrice, out var bid))
				security.BestBid = new Quote { Security = security, OrderDirection = Sides.Buy, Price = bid.To<decimal>(), Volume = changes.TryGetValue(Level1Fields.BestBidVolume, out var bv) ? bv.To<decimal>() : 0 };

			if (changes.TryGetValue(Level1Fields.BestAskPrice, out var ask))
				security.BestAsk = new Quote { Security = security, OrderDirection = Sides.Sell, Price = ask.To<decimal>(), Volume = changes.TryGetValue(Level1Fields.BestAskVolume, out var av) ? av.To<decimal>() : 0 };

			if (changes.TryGetValue(Level1Fields.LastTradePrice, out var last))
			{
				security.LastTrade = new Trade
				{
					Security = security,
					Price = last.To<decimal>(),
					Volume = changes.TryGetValue(Level1Fields.LastTradeVolume, out var lv) ? lv.To<decimal>() : 0,
					Time = changes.TryGetValue(Level1Fields.LastTradeTime, out var lt) ? lt.To<DateTimeOffset>() : message.ServerTime,
				};
			}
		}

		private void ProcessExecution(ExecutionMessage exec)
		{
			switch (exec.ExecutionType)
			{
				case ExecutionTypes.Tick:
				{
					var security = GetOrCreateSecurity(exec.SecurityId, out _, exec);

					if (security == null)
						break;

					var trade = new Trade
					{
						Id = exec.TradeId ?? 0,
						Security = security,
						Time = exec.ServerTime.ToLocalTime(),
						Price = exec.TradePrice ?? 0,
						Volume = exec.Volume ?? 0,
						OrderDirection = exec.OriginSide,
						OpenInterest = exec.OpenInterest,
					};

					security.LastTrade = trade;
					UpdateMarketTime(exec.ServerTime);
					NewTrade?.Invoke(trade);
					NewTrades?.Invoke(new[] { trade });
					break;
				}

				case ExecutionTypes.Order:
				{
					Order order;

					lock (_lock)
						_orders.TryGetValue(exec.OriginalTransactionId, out order);

					if (order == null)
						return;

					if (exec.OrderState == OrderStates.Failed && order.State != OrderStates.Done)
					{
						OnOrderFailed(order, exec.Error ?? new InvalidOperationException("The order was refused."));
						return;
					}

					var wasPending = order.State == OrderStates.Pending;

					if (exec.OrderId != null)
						order.Id = exec.OrderId;

					if (exec.Balance != null)
						order.Balance = exec.Balance.Value;

					// A finished order stays finished: a registration reply may come after the fill, and
					// a cancel may be refused after it.
					if (exec.OrderState != null && order.State != OrderStates.Done)
						order.State = exec.OrderState.Value;

					if (wasPending)
						NewOrders?.Invoke(new[] { order });

					OrdersChanged?.Invoke(new[] { order });
					break;
				}

				case ExecutionTypes.Trade:
				{
					Order order;

					lock (_lock)
						_orders.TryGetValue(exec.OriginalTransactionId, out order);

					if (order == null)
						return;

					var myTrade = new MyTrade
					{
						Order = order,
						Trade = new Trade
						{
							Id = exec.TradeId ?? 0,
							Security = order.Security,
							Time = exec.ServerTime.ToLocalTime(),
							Price = exec.TradePrice ?? 0,
							Volume = exec.Volume ?? 0,
							OrderDirection = order.Direction,
						},
					};

					lock (_lock)
						_myTrades.Add(myTrade);

					NewMyTrade?.Invoke(myTrade);
					NewMyTrades?.Invoke(new[] { myTrade });
					break;
				}
			}
		}

		private void UpdateMarketTime(DateTimeOffset serverTime)
		{
			if (serverTime == default)
				return;

			var time = serverTime.LocalDateTime;

			if (time <= MarketTime)
				return;

			MarketTime = time;

			if (_lastMarketTimeChange == default)
				_lastMarketTimeChange = time;
			else if (time - _lastMarketTimeChange >= MarketTimeChangedInterval)
			{
				_lastMarketTimeChange = time;
				MarketTimeChanged?.Invoke();
			}
		}

		/// <inheritdoc />
		protected override void DisposeManaged()
		{
			if (ConnectionState is ConnectionStates.Connected or ConnectionStates.Connecting)
				Disconnect();

			Adapter.Dispose();

			lock (_actions)
				_actions.CompleteAdding();

			base.DisposeManaged();
		}
	}
}
