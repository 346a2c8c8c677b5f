namespace StockSharp.Algo.Candles
{
	using System;

	using Ecng.Common;

	using StockSharp.BusinessEntities;
	using StockSharp.Messages;

	/// <summary>
	/// The base of the candle factories: a value goes into the current candle unless the candle is
	/// full, in which case the candle finishes and a new one opens at the value.
	/// </summary>
	public abstract class CandleFactory<TCandle> : ICandleFactory
		where TCandle : Candle, new()
	{
		/// <inheritdoc />
		public Type CandleType => typeof(TCandle);

		/// <inheritdoc />
		public void Init(CandleBuilder builder)
		{
		}

		/// <inheritdoc />
		public ICandleFactory Clone() => (ICandleFactory)MemberwiseClone();

		/// <inheritdoc />
		public virtual CandleToken CreateToken(Security security, object arg) => new CandleToken(CandleType, security, arg);

		/// <summary>
		/// Whether the candle takes no more values (before the value is taken in).
		/// </summary>
		protected abstract bool IsFull(TCandle candle, ICandleBuilderSourceValue value, object arg);

		/// <summary>
		/// The open time of a candle that starts at the value.
		/// </summary>
		protected virtual DateTime GetOpenTime(ICandleBuilderSourceValue value, object arg) => value.Time;

		/// <inheritdoc />
		public Candle ProcessValue(CandleToken token, Candle current, ICandleBuilderSourceValue value)
		{
			if (token == null)
				throw new ArgumentNullException(nameof(token));

			if (value == null)
				throw new ArgumentNullException(nameof(value));

			if (current is TCandle candle && !IsFull(candle, value, token.Arg))
			{
				candle.HighPrice = Math.Max(candle.HighPrice, value.Price);
				candle.LowPrice = Math.Min(candle.LowPrice, value.Price);
				candle.ClosePrice = value.Price;
				candle.TotalVolume += value.Volume;
				candle.TotalTicks++;
				candle.CloseTime = value.Time;
				return candle;
			}

			if (current != null)
				current.State = CandleStates.Finished;

			var openTime = GetOpenTime(value, token.Arg);

			var next = new TCandle
			{
				Security = token.Security,
				OpenTime = openTime,
				CloseTime = openTime,
				OpenPrice = value.Price,
				HighPrice = value.Price,
				LowPrice = value.Price,
				ClosePrice = value.Price,
				State = CandleStates.Active,
			};

			if (next is TimeFrameCandle tf)
				tf.TimeFrame = (TimeSpan)token.Arg;

			return next;
		}
	}

	/// <summary>
	/// Candles of a time frame (<see cref="TimeSpan"/> argument).
	/// </summary>
	public class TimeFrameCandleFactory : CandleFactory<TimeFrameCandle>
	{
		/// <inheritdoc />
		public override CandleToken CreateToken(Security security, object arg)
		{
			if (arg is not TimeSpan frame || frame <= TimeSpan.Zero)
				throw new ArgumentOutOfRangeException(nameof(arg), arg, "The time frame must be a positive TimeSpan.");

			var token = base.CreateToken(security, arg);
			token.IsTimeFrame = true;
			return token;
		}

		/// <inheritdoc />
		protected override DateTime GetOpenTime(ICandleBuilderSourceValue value, object arg)
		{
			var frame = (TimeSpan)arg;
			return new DateTime(value.Time.Ticks - value.Time.Ticks % frame.Ticks, value.Time.Kind);
		}

		/// <inheritdoc />
		protected override bool IsFull(TimeFrameCandle candle, ICandleBuilderSourceValue value, object arg)
			=> value.Time >= candle.OpenTime.DateTime + (TimeSpan)arg;
	}

	/// <summary>
	/// Candles of a total volume (number argument).
	/// </summary>
	public class VolumeCandleFactory : CandleFactory<VolumeCandle>
	{
		/// <inheritdoc />
		protected override bool IsFull(VolumeCandle candle, ICandleBuilderSourceValue value, object arg)
			=> candle.TotalVolume >= arg.To<decimal>();
	}

	/// <summary>
	/// Candles of a number of trades (number argument).
	/// </summary>
	public class TickCandleFactory : CandleFactory<TickCandle>
	{
		/// <inheritdoc />
		protected override bool IsFull(TickCandle candle, ICandleBuilderSourceValue value, object arg)
			=> candle.TotalTicks >= arg.To<int>();
	}

	/// <summary>
	/// Candles of a price range (number argument): full once high less low reaches it.
	/// </summary>
	public class RangeCandleFactory : CandleFactory<RangeCandle>
	{
		/// <inheritdoc />
		protected override bool IsFull(RangeCandle candle, ICandleBuilderSourceValue value, object arg)
			=> candle.HighPrice - candle.LowPrice >= arg.To<decimal>();
	}

	/// <summary>
	/// Point-and-figure columns (box size argument): a column ends when the price turns against it by a box.
	/// </summary>
	public class PnFCandleFactory : CandleFactory<PnFCandle>
	{
		/// <inheritdoc />
		protected override bool IsFull(PnFCandle candle, ICandleBuilderSourceValue value, object arg)
		{
			var box = arg.To<decimal>();

			if (candle.ClosePrice > candle.OpenPrice)
				return candle.HighPrice - value.Price >= box;

			if (candle.ClosePrice < candle.OpenPrice)
				return value.Price - candle.LowPrice >= box;

			return false;
		}
	}
}
