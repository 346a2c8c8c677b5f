namespace StockSharp.Algo.Candles
{
	using System;

	using StockSharp.BusinessEntities;

	/// <summary>
	/// A registration of candles of one type, security and argument.
	/// </summary>
	public class CandleToken
	{
		private ICandleFactory _factory;

		/// <summary>
		/// Initializes a new instance of the <see cref="CandleToken"/>.
		/// </summary>
		public CandleToken(Type candleType, Security security, object arg)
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
		/// The argument (time frame, volume, count, range or box size).
		/// </summary>
		public object Arg { get; }

		/// <summary>
		/// The factory that builds the candles.
		/// </summary>
		public ICandleFactory Factory
		{
			set => _factory = value;
		}

		/// <summary>
		/// The source that raises the candles.
		/// </summary>
		public ICandleSource Source { get; set; }

		/// <summary>
		/// Whether the token is replayed over stored values on registration.
		/// </summary>
		public bool IsTimeFrame { get; set; }

		/// <summary>
		/// The current candle.
		/// </summary>
		public Candle LastValue { get; private set; }

		/// <summary>
		/// The factory that builds the candles.
		/// </summary>
		public ICandleFactory GetFactory() => _factory;

		/// <summary>
		/// Make the candle the current one.
		/// </summary>
		public void Open(Candle candle)
		{
			if (candle == null)
				throw new ArgumentNullException(nameof(candle));

			LastValue = candle;
		}

		/// <summary>
		/// The current candle, or null.
		/// </summary>
		public Candle GetCandle() => LastValue;

		/// <inheritdoc />
		public override string ToString() => $"{CandleType.Name} {Security} {Arg}";
	}
}
