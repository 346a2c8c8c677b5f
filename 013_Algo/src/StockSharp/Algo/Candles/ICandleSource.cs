namespace StockSharp.Algo.Candles
{
	using System;
	using System.Collections.Generic;

	using Ecng.Collections;

	using StockSharp.BusinessEntities;

	/// <summary>
	/// A source of candles.
	/// </summary>
	public interface ICandleSource
	{
		/// <summary>
		/// Raised for new candles of a token.
		/// </summary>
		event Action<CandleToken, IEnumerable<Candle>> NewCandles;

		/// <summary>
		/// Raised for changed candles of a token.
		/// </summary>
		event Action<CandleToken, IEnumerable<Candle>> CandlesChanged;

		/// <summary>
		/// Raised for finished candles of a token.
		/// </summary>
		event Action<CandleToken, IEnumerable<Candle>> CandlesFinished;
	}

	/// <summary>
	/// A builder of candles of one type.
	/// </summary>
	public interface ICandleFactory
	{
		/// <summary>
		/// The candle type.
		/// </summary>
		Type CandleType { get; }

		/// <summary>
		/// Attach to the builder.
		/// </summary>
		void Init(CandleBuilder builder);

		/// <summary>
		/// A copy for one token.
		/// </summary>
		ICandleFactory Clone();

		/// <summary>
		/// A token of the security and argument.
		/// </summary>
		CandleToken CreateToken(Security security, object arg);

		/// <summary>
		/// The current candle when it takes the value in; otherwise a new candle (never null).
		/// </summary>
		Candle ProcessValue(CandleToken token, Candle current, ICandleBuilderSourceValue value);
	}

	/// <summary>
	/// The factories of a candle builder.
	/// </summary>
	public interface ICandleFactoryList : ICollection<ICandleFactory>, ISynchronizedCollection
	{
		/// <summary>
		/// The factory of the candle type, or null.
		/// </summary>
		ICandleFactory this[Type candleType] { get; }

		/// <summary>
		/// Remove the factory of the candle type.
		/// </summary>
		bool Remove(Type candleType);
	}

	/// <summary>
	/// A value candles are built from.
	/// </summary>
	public interface ICandleBuilderSourceValue
	{
		/// <summary>
		/// The security.
		/// </summary>
		Security Security { get; }

		/// <summary>
		/// The time.
		/// </summary>
		DateTime Time { get; set; }

		/// <summary>
		/// The price.
		/// </summary>
		decimal Price { get; }

		/// <summary>
		/// The volume.
		/// </summary>
		decimal Volume { get; }
	}

	/// <summary>
	/// A source of values candles are built from.
	/// </summary>
	public interface ICandleBuilderSource : IDisposable
	{
		/// <summary>
		/// Raised for new values.
		/// </summary>
		event Action<IEnumerable<ICandleBuilderSourceValue>> NewValues;

		/// <summary>
		/// Start the source.
		/// </summary>
		void Init();

		/// <summary>
		/// Deliver the security's values.
		/// </summary>
		void Register(Security security);

		/// <summary>
		/// Stop delivering the security's values.
		/// </summary>
		void UnRegister(Security security);
	}

	/// <summary>
	/// The sources of a candle builder.
	/// </summary>
	public interface ICandleBuilderSourceList : ICollection<ICandleBuilderSource>, ISynchronizedCollection
	{
	}

	/// <summary>
	/// The store of the values a candle builder took in.
	/// </summary>
	public interface ICandleBuilderContainer
	{
		/// <summary>
		/// The values stored by <see cref="AddValues"/>.
		/// </summary>
		IEnumerable<ICandleBuilderSourceValue> Values { get; }

		/// <summary>
		/// Store the values.
		/// </summary>
		void AddValues(IEnumerable<ICandleBuilderSourceValue> values);

		/// <summary>
		/// Store the value as part of the candle.
		/// </summary>
		void AddValue(Candle candle, ICandleBuilderSourceValue value);
	}

	/// <summary>
	/// What a candle builder does with values outside the working hours.
	/// </summary>
	public enum NonTradingDealTypes
	{
		/// <summary>
		/// Drop them.
		/// </summary>
		Ignore,

		/// <summary>
		/// Move them to the nearest edge of the working day.
		/// </summary>
		Include,
	}
}
