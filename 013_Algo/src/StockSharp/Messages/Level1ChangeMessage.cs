namespace StockSharp.Messages
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Level1 fields.
	/// </summary>
	public enum Level1Fields
	{
		/// <summary>
		/// Best bid price.
		/// </summary>
		BestBidPrice,

		/// <summary>
		/// Best bid volume.
		/// </summary>
		BestBidVolume,

		/// <summary>
		/// Best ask price.
		/// </summary>
		BestAskPrice,

		/// <summary>
		/// Best ask volume.
		/// </summary>
		BestAskVolume,

		/// <summary>
		/// Number of bids.
		/// </summary>
		BidsCount,

		/// <summary>
		/// Number of asks.
		/// </summary>
		AsksCount,

		/// <summary>
		/// Open interest.
		/// </summary>
		OpenInterest,

		/// <summary>
		/// Last trade price.
		/// </summary>
		LastTradePrice,

		/// <summary>
		/// Last trade volume.
		/// </summary>
		LastTradeVolume,

		/// <summary>
		/// Last trade time.
		/// </summary>
		LastTradeTime,

		/// <summary>
		/// Implied volatility.
		/// </summary>
		ImpliedVolatility,

		/// <summary>
		/// Theoretical price.
		/// </summary>
		TheorPrice,

		/// <summary>
		/// Price step.
		/// </summary>
		PriceStep,

		/// <summary>
		/// Price of one step.
		/// </summary>
		StepPrice,

		/// <summary>
		/// Close price.
		/// </summary>
		ClosePrice,

		/// <summary>
		/// State.
		/// </summary>
		State,

		/// <summary>
		/// Yield.
		/// </summary>
		Yield,

		/// <summary>
		/// Accrued coupon income.
		/// </summary>
		AccruedCouponIncome,

		/// <summary>
		/// Bids volume.
		/// </summary>
		BidsVolume,

		/// <summary>
		/// Asks volume.
		/// </summary>
		AsksVolume,

		/// <summary>
		/// High bid price.
		/// </summary>
		HighBidPrice,

		/// <summary>
		/// Low ask price.
		/// </summary>
		LowAskPrice,

		/// <summary>
		/// Trades count.
		/// </summary>
		TradesCount,

		/// <summary>
		/// Low price.
		/// </summary>
		LowPrice,

		/// <summary>
		/// High price.
		/// </summary>
		HighPrice,

		/// <summary>
		/// Open price.
		/// </summary>
		OpenPrice,

		/// <summary>
		/// Change.
		/// </summary>
		Change,

		/// <summary>
		/// Volume.
		/// </summary>
		Volume,

		/// <summary>
		/// Average price.
		/// </summary>
		AveragePrice,

		/// <summary>
		/// Max price.
		/// </summary>
		MaxPrice,

		/// <summary>
		/// Min price.
		/// </summary>
		MinPrice,

		/// <summary>
		/// Margin buy.
		/// </summary>
		MarginBuy,

		/// <summary>
		/// Margin sell.
		/// </summary>
		MarginSell,
	}

	/// <summary>
	/// Changes of a security's level1 values.
	/// </summary>
	public class Level1ChangeMessage : Message, IExtendableEntity
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Level1ChangeMessage"/>.
		/// </summary>
		public Level1ChangeMessage()
			: base(MessageTypes.Level1Change)
		{
		}

		/// <summary>
		/// The security.
		/// </summary>
		public SecurityId SecurityId { get; set; }

		/// <summary>
		/// The server time of the change.
		/// </summary>
		public DateTimeOffset ServerTime { get; set; }

		/// <summary>
		/// The changed values.
		/// </summary>
		public IDictionary<Level1Fields, object> Changes { get; private set; } = new Dictionary<Level1Fields, object>();

		/// <summary>
		/// Set a value.
		/// </summary>
		public Level1ChangeMessage Add(Level1Fields field, object value)
		{
			Changes[field] = value;
			return this;
		}

		/// <summary>
		/// Set a value unless it is zero.
		/// </summary>
		public Level1ChangeMessage TryAdd(Level1Fields field, decimal value) => value == 0 ? this : Add(field, value);

		/// <summary>
		/// Set a value unless it is zero.
		/// </summary>
		public Level1ChangeMessage TryAdd(Level1Fields field, int value) => value == 0 ? this : Add(field, value);

		/// <summary>
		/// Set a value unless it is empty or zero.
		/// </summary>
		public Level1ChangeMessage TryAdd(Level1Fields field, decimal? value) => value == null ? this : TryAdd(field, value.Value);

		/// <inheritdoc />
		public IDictionary<object, object> ExtensionInfo { get; set; }

		/// <inheritdoc />
		public override Message Clone()
		{
			var clone = (Level1ChangeMessage)base.Clone();
			clone.Changes = new Dictionary<Level1Fields, object>(Changes);
			return clone;
		}
	}
}
