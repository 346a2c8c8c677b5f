namespace StockSharp.Algo.Testing
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Ecng.Common;

	using StockSharp.BusinessEntities;
	using StockSharp.Messages;

	/// <summary>
	/// An adapter that replays the messages of registered history sources in market time.
	/// </summary>
	public class HistoryMessageAdapter : MessageAdapter
	{
		private readonly List<Tuple<SecurityId, Func<DateTimeOffset, IEnumerable<Message>>>> _sources = new List<Tuple<SecurityId, Func<DateTimeOffset, IEnumerable<Message>>>>();

		/// <summary>
		/// Initializes a new instance of the <see cref="HistoryMessageAdapter"/>.
		/// </summary>
		public HistoryMessageAdapter(IdGenerator transactionIdGenerator)
			: base(transactionIdGenerator)
		{
			AddSupportedMessage(MessageTypes.MarketData);
		}

		/// <summary>
		/// The start of the replay.
		/// </summary>
		public DateTimeOffset StartDate { get; set; }

		/// <summary>
		/// The end of the replay (inclusive).
		/// </summary>
		public DateTimeOffset StopDate { get; set; }

		/// <summary>
		/// The step of market time.
		/// </summary>
		public TimeSpan MarketTimeChangedInterval { get; set; } = TimeSpan.FromMinutes(1);

		internal void RegisterSource(SecurityId securityId, Func<DateTimeOffset, IEnumerable<Message>> getMessages)
		{
			if (getMessages == null)
				throw new ArgumentNullException(nameof(getMessages));

			lock (_sources)
				_sources.Add(Tuple.Create(securityId, getMessages));
		}

		/// <summary>
		/// Move market time from <see cref="StartDate"/> to <see cref="StopDate"/>, sending each candle of
		/// the sources (asked once per day, at that day's midnight) when market time reaches its open time.
		/// </summary>
		internal void Replay()
		{
			Tuple<SecurityId, Func<DateTimeOffset, IEnumerable<Message>>>[] sources;

			lock (_sources)
				sources = _sources.ToArray();

			var candles = new List<CandleMessage>();

			for (var day = StartDate.Date; day <= StopDate.Date; day = day.AddDays(1))
			{
				foreach (var source in sources)
				{
					foreach (var message in source.Item2(new DateTimeOffset(day, StartDate.Offset)).OfType<CandleMessage>())
					{
						var candle = (CandleMessage)message.Clone();
						candle.SecurityId = source.Item1;
						candles.Add(candle);
					}
				}
			}

			var pending = new Queue<CandleMessage>(candles.OrderBy(c => c.OpenTime));

			for (var time = StartDate; time <= StopDate; time += MarketTimeChangedInterval)
			{
				SendOutMessage(new TimeMessage { ServerTime = time });

				while (pending.Count > 0 && pending.Peek().OpenTime <= time)
					SendOutMessage(pending.Dequeue());
			}
		}

		/// <inheritdoc />
		protected override void OnSendInMessage(Message message)
		{
			// Subscriptions are accepted; the registered sources give the data.
			switch (message.Type)
			{
				case MessageTypes.Connect:
					SendOutMessage(new ConnectMessage());
					break;

				case MessageTypes.Disconnect:
					SendOutMessage(new DisconnectMessage());
					break;
			}
		}
	}

	/// <summary>
	/// A connector that replays history in market time and executes orders in a market emulator.
	/// </summary>
	public class HistoryEmulationConnector : Connector
	{
		private readonly Security[] _securities;
		private readonly Portfolio[] _portfolios;

		/// <summary>
		/// Initializes a new instance of the <see cref="HistoryEmulationConnector"/>.
		/// </summary>
		/// <param name="securities">The securities raised after the connection.</param>
		/// <param name="portfolios">The portfolios raised after the securities.</param>
		public HistoryEmulationConnector(IEnumerable<Security> securities, IEnumerable<Portfolio> portfolios)
		{
			if (securities == null)
				throw new ArgumentNullException(nameof(securities));

			if (portfolios == null)
				throw new ArgumentNullException(nameof(portfolios));

			_securities = securities.ToArray();
			_portfolios = portfolios.ToArray();

			HistoryMessageAdapter = new HistoryMessageAdapter(TransactionIdGenerator);
			Adapter.InnerAdapters.Add(HistoryMessageAdapter);
			EmulationAdapter = new EmulationMessageAdapter(HistoryMessageAdapter, TransactionIdGenerator);
			Adapter.InnerAdapters.Add(EmulationAdapter);
		}

		/// <summary>
		/// The adapter that replays the history.
		/// </summary>
		public HistoryMessageAdapter HistoryMessageAdapter { get; }

		/// <summary>
		/// The adapter that executes the orders.
		/// </summary>
		public EmulationMessageAdapter EmulationAdapter { get; }

		/// <summary>
		/// Give the messages of the security for each day of the replay.
		/// </summary>
		public void RegisterHistorySource(Security security, MarketDataTypes dataType, object arg, Func<DateTimeOffset, IEnumerable<Message>> getMessages)
		{
			HistoryMessageAdapter.RegisterSource(GetSecurityId(security), getMessages);
		}

		/// <summary>
		/// Start the replay; it runs on the connector thread after the events being raised.
		/// </summary>
		public void Start()
		{
			Post(HistoryMessageAdapter.Replay);
		}

		/// <inheritdoc />
		protected override void OnProcessMessage(Message message)
		{
			base.OnProcessMessage(message);

			if (message is not ConnectMessage || ConnectionState != ConnectionStates.Connected)
				return;

			AddSecurities(_securities);

			foreach (var portfolio in _portfolios)
				GetOrCreatePortfolio(portfolio.Name, () => portfolio);
		}
	}
}
