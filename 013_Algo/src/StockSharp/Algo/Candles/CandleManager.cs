namespace StockSharp.Algo.Candles
{
	using System;
	using System.Collections.Generic;

	using Ecng.Collections;

	using StockSharp.Algo.Logging;
	using StockSharp.BusinessEntities;
	using StockSharp.Logging;
	using StockSharp.Messages;

	/// <summary>
	/// A series of candles of one type, security and argument.
	/// </summary>
	public class CandleSeries
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CandleSeries"/>.
		/// </summary>
		public CandleSeries(Type candleType, Security security, object arg)
		{
			if (candleType == null)
				throw new ArgumentNullException(nameof(candleType));

			if (security == null)
				throw new ArgumentNullException(nameof(security));

			CandleType = candleType;
			Security = security;
			Arg = arg;
		}

		/// <summary>
		/// The candle type.
		/// </summary>
		public Type CandleType { get; }

		/// <summary>
		/// The security.
		/// </summary>
		public Security Security { get; }

		/// <summary>
		/// The argument (the time frame).
		/// </summary>
		public object Arg { get; }

		/// <inheritdoc />
		public override string ToString() => $"{CandleType.Name} {Security} {Arg}";
	}

	/// <summary>
	/// A candle builder on a connector that also raises the finished candles the connector delivers.
	/// </summary>
	public class CandleManager : CandleBuilder, ILogReceiver
	{
		private readonly Connector _connector;
		private readonly Dictionary<CandleSeries, CandleToken> _tokens = new Dictionary<CandleSeries, CandleToken>();

		/// <summary>
		/// Initializes a new instance of the <see cref="CandleManager"/>.
		/// </summary>
		public CandleManager(Connector connector)
			: base(connector)
		{
			_connector = connector;
			_connector.CandleReceived += OnCandleReceived;
		}

		/// <inheritdoc />
		public Guid Id { get; } = Guid.NewGuid();

		/// <inheritdoc />
		public string Name { get; set; } = nameof(CandleManager);

		/// <inheritdoc />
		public ILogSource Parent { get; set; }

		/// <inheritdoc />
		public bool IsLogEnabled { get; set; } = true;

		/// <summary>
		/// The lowest level written.
		/// </summary>
		public LogLevels LogLevel { get; set; } = LogLevels.Info;

		/// <inheritdoc />
		public INotifyList<ILogSource> Childs { get; } = new NotifyList<ILogSource>();

		/// <inheritdoc />
		public event Action<LogMessage> Log;

		/// <inheritdoc />
		public void AddLog(LogMessage message)
		{
			if (IsLogEnabled && message.Level >= LogLevel)
				Log?.Invoke(message);
		}

		/// <summary>
		/// Start the candles of the series.
		/// </summary>
		public void Start(CandleSeries series)
		{
			if (series == null)
				throw new ArgumentNullException(nameof(series));

			var token = Register(series.CandleType, series.Security, series.Arg);

			lock (_tokens)
				_tokens[series] = token;

			this.AddDebugLog("Started {0}", series);
		}

		/// <summary>
		/// The token of a started series.
		/// </summary>
		internal CandleToken GetToken(CandleSeries series)
		{
			lock (_tokens)
				return _tokens.TryGetValue(series, out var token) ? token : throw new ArgumentException("The series is not started.", nameof(series));
		}

		private void OnCandleReceived(Security security, CandleMessage message)
		{
			if (security == null || message is not TimeFrameCandleMessage tf)
				return;

			var token = GetToken(typeof(TimeFrameCandle), security, tf.TimeFrame);

			if (token == null)
				return;

			var candle = new TimeFrameCandle
			{
				Security = security,
				Token = token,
				OpenTime = tf.OpenTime,
				OpenPrice = tf.OpenPrice,
				HighPrice = tf.HighPrice,
				LowPrice = tf.LowPrice,
				ClosePrice = tf.ClosePrice,
				TotalVolume = tf.TotalVolume,
				State = tf.State,
				TimeFrame = tf.TimeFrame,
			};

			token.Open(candle);
			this.AddDebugLog("New candle {0}", candle);
			RaiseNewCandles(token, new[] { candle });
		}

		/// <inheritdoc />
		protected override void DisposeManaged()
		{
			_connector.CandleReceived -= OnCandleReceived;
			base.DisposeManaged();
		}
	}

	/// <summary>
	/// Candle helpers.
	/// </summary>
	public static class CandleHelper
	{
		/// <summary>
		/// True for a white candle (close above open), false for a black one (close below), null when they are equal.
		/// </summary>
		public static bool? IsWhiteOrBlack(this Candle candle)
		{
			if (candle == null)
				throw new ArgumentNullException(nameof(candle));

			return candle.OpenPrice == candle.ClosePrice ? null : candle.ClosePrice > candle.OpenPrice;
		}

		/// <summary>
		/// The message of the candle (its security is not needed).
		/// </summary>
		public static CandleMessage ToMessage(this Candle candle)
		{
			if (candle == null)
				throw new ArgumentNullException(nameof(candle));

			var message = candle is TimeFrameCandle tf ? new TimeFrameCandleMessage { TimeFrame = tf.TimeFrame } : new CandleMessage();
			message.OpenTime = candle.OpenTime;
			message.OpenPrice = candle.OpenPrice;
			message.HighPrice = candle.HighPrice;
			message.LowPrice = candle.LowPrice;
			message.ClosePrice = candle.ClosePrice;
			message.TotalVolume = candle.TotalVolume;
			message.State = candle.State;
			return message;
		}
	}
}
