namespace Ecng.Trading.Algo.Candles
{
	using System;

	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// A candle: prices and volumes of the trades it holds.
	/// </summary>
	public abstract class Candle
	{
		public Security Security { get; set; }

		/// <summary>The start of the candle.</summary>
		public DateTime Time { get; set; }

		public double OpenPrice { get; set; }
		public double HighPrice { get; set; }
		public double LowPrice { get; set; }
		public double ClosePrice { get; set; }

		/// <summary>The running sum of the trade prices.</summary>
		public double TotalPrice { get; set; }

		public int OpenVolume { get; set; }
		public int HighVolume { get; set; }
		public int LowVolume { get; set; }
		public int CloseVolume { get; set; }
		public int TotalVolume { get; set; }

		/// <summary>The number of trades.</summary>
		public int TradeCount { get; set; }
	}

	/// <summary>A candle of a time frame.</summary>
	public class TimeFrameCandle : Candle
	{
		public TimeSpan TimeFrame { get; set; }
	}

	/// <summary>A candle of a total volume.</summary>
	public class VolumeCandle : Candle
	{
	}

	/// <summary>A candle of a number of trades.</summary>
	public class TickCandle : Candle
	{
	}

	/// <summary>A candle of a price range.</summary>
	public class RangeCandle : Candle
	{
	}

	/// <summary>Builds time-frame candles; the argument is the frame.</summary>
	public class TimeFrameCandleFactory : CandleFactory<TimeFrameCandle>
	{
		public override TimeFrameCandle CreateNewCandle(CandleToken token, Trade trade)
		{
			var frame = (TimeSpan)token.Arg;
			return new TimeFrameCandle { TimeFrame = frame, Time = TraderHelper.GetFrameStart(trade.Time, frame) };
		}

		public override bool IsCandleFinished(CandleToken token, TimeFrameCandle currentCandle, Trade trade)
		{
			return trade.Time >= currentCandle.Time + currentCandle.TimeFrame;
		}
	}

	/// <summary>Builds volume candles; the argument is the volume.</summary>
	public class VolumeCandleFactory : CandleFactory<VolumeCandle>
	{
		public override VolumeCandle CreateNewCandle(CandleToken token, Trade trade)
		{
			return new VolumeCandle { Time = trade.Time };
		}

		public override bool IsCandleFinished(CandleToken token, VolumeCandle currentCandle, Trade trade)
		{
			return currentCandle.TotalVolume >= Convert.ToInt64(token.Arg);
		}
	}

	/// <summary>Builds tick candles; the argument is the number of trades.</summary>
	public class TickCandleFactory : CandleFactory<TickCandle>
	{
		public override TickCandle CreateNewCandle(CandleToken token, Trade trade)
		{
			return new TickCandle { Time = trade.Time, TradeCount = 1 };
		}

		public override bool IsCandleFinished(CandleToken token, TickCandle currentCandle, Trade trade)
		{
			return currentCandle.TradeCount++ >= Convert.ToInt32(token.Arg);
		}
	}

	/// <summary>Builds range candles; the argument is the price range.</summary>
	public class RangeCandleFactory : CandleFactory<RangeCandle>
	{
		public override RangeCandle CreateNewCandle(CandleToken token, Trade trade)
		{
			return new RangeCandle { Time = trade.Time };
		}

		public override bool IsCandleFinished(CandleToken token, RangeCandle currentCandle, Trade trade)
		{
			return currentCandle.HighPrice - currentCandle.LowPrice >= Convert.ToDouble(token.Arg);
		}
	}
}
