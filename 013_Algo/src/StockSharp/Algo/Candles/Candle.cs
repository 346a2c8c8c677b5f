namespace StockSharp.Algo.Candles
{
	using System;

	using StockSharp.BusinessEntities;
	using StockSharp.Messages;

	/// <summary>
	/// A candle: the open, high, low and close prices and the volume of a run of trades.
	/// </summary>
	public abstract class Candle
	{
		/// <summary>
		/// The security.
		/// </summary>
		public Security Security { get; set; }

		/// <summary>
		/// The token the candle was built for.
		/// </summary>
		public CandleToken Token { get; set; }

		/// <summary>
		/// The time of the first value.
		/// </summary>
		public DateTimeOffset OpenTime { get; set; }

		/// <summary>
		/// The time of the last value.
		/// </summary>
		public DateTimeOffset CloseTime { get; set; }

		/// <summary>
		/// The open price.
		/// </summary>
		public decimal OpenPrice { get; set; }

		/// <summary>
		/// The highest price.
		/// </summary>
		public decimal HighPrice { get; set; }

		/// <summary>
		/// The lowest price.
		/// </summary>
		public decimal LowPrice { get; set; }

		/// <summary>
		/// The close price.
		/// </summary>
		public decimal ClosePrice { get; set; }

		/// <summary>
		/// The volume.
		/// </summary>
		public decimal TotalVolume { get; set; }

		/// <summary>
		/// The number of values taken in.
		/// </summary>
		public int TotalTicks { get; set; }

		/// <summary>
		/// The state.
		/// </summary>
		public CandleStates State { get; set; }

		/// <inheritdoc />
		public override string ToString() => $"{GetType().Name} {OpenTime:yyyy-MM-dd HH:mm:ss} O:{OpenPrice} H:{HighPrice} L:{LowPrice} C:{ClosePrice} V:{TotalVolume}";
	}

	/// <summary>
	/// A candle of a time frame.
	/// </summary>
	public class TimeFrameCandle : Candle
	{
		/// <summary>
		/// The time frame.
		/// </summary>
		public TimeSpan TimeFrame { get; set; }
	}

	/// <summary>
	/// A candle of a volume.
	/// </summary>
	public class VolumeCandle : Candle
	{
	}

	/// <summary>
	/// A candle of a number of trades.
	/// </summary>
	public class TickCandle : Candle
	{
	}

	/// <summary>
	/// A candle of a price range.
	/// </summary>
	public class RangeCandle : Candle
	{
	}

	/// <summary>
	/// A point-and-figure column: it ends when the price turns by the box size.
	/// </summary>
	public class PnFCandle : Candle
	{
	}
}
