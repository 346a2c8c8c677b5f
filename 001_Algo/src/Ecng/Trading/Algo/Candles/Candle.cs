namespace Ecng.Trading.Algo.Candles
{
	using System;

	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// Свеча: цены и объемы входящих в нее сделок.
	/// </summary>
	public abstract class Candle
	{
		/// <summary>
		/// Инструмент свечи.
		/// </summary>
		public Security Security { get; set; }

		/// <summary>
		/// Время начала свечи.
		/// </summary>
		public DateTime Time { get; set; }

		/// <summary>
		/// Цена открытия (первой сделки).
		/// </summary>
		public double OpenPrice { get; set; }
		/// <summary>
		/// Максимальная цена.
		/// </summary>
		public double HighPrice { get; set; }
		/// <summary>
		/// Минимальная цена.
		/// </summary>
		public double LowPrice { get; set; }
		/// <summary>
		/// Цена закрытия (последней сделки).
		/// </summary>
		public double ClosePrice { get; set; }

		/// <summary>
		/// Накопленная сумма цен сделок.
		/// </summary>
		public double TotalPrice { get; set; }

		/// <summary>
		/// Объем первой сделки.
		/// </summary>
		public int OpenVolume { get; set; }
		/// <summary>
		/// Наибольший объем одной сделки.
		/// </summary>
		public int HighVolume { get; set; }
		/// <summary>
		/// Наименьший объем одной сделки.
		/// </summary>
		public int LowVolume { get; set; }
		/// <summary>
		/// Объем последней сделки.
		/// </summary>
		public int CloseVolume { get; set; }
		/// <summary>
		/// Суммарный объем сделок.
		/// </summary>
		public int TotalVolume { get; set; }

		/// <summary>
		/// Количество сделок.
		/// </summary>
		public int TradeCount { get; set; }
	}

	/// <summary>
	/// Свеча тайм-фрейма.
	/// </summary>
	public class TimeFrameCandle : Candle
	{
		/// <summary>
		/// Тайм-фрейм свечи.
		/// </summary>
		public TimeSpan TimeFrame { get; set; }
	}

	/// <summary>
	/// Свеча суммарного объема.
	/// </summary>
	public class VolumeCandle : Candle
	{
	}

	/// <summary>
	/// Свеча количества сделок.
	/// </summary>
	public class TickCandle : Candle
	{
	}

	/// <summary>
	/// Свеча диапазона цены.
	/// </summary>
	public class RangeCandle : Candle
	{
	}

	/// <summary>
	/// Строит свечи тайм-фрейма; аргумент - тайм-фрейм.
	/// </summary>
	public class TimeFrameCandleFactory : CandleFactory<TimeFrameCandle>
	{
		/// <summary>
		/// Создать свечу, начинающуюся в начале тайм-фрейма, в который попадает сделка.
		/// </summary>
		public override TimeFrameCandle CreateNewCandle(CandleToken token, Trade trade)
		{
			var frame = (TimeSpan)token.Arg;
			return new TimeFrameCandle { TimeFrame = frame, Time = TraderHelper.GetFrameStart(trade.Time, frame) };
		}

		/// <summary>
		/// Завершена ли свеча: сделка лежит за пределами ее тайм-фрейма.
		/// </summary>
		public override bool IsCandleFinished(CandleToken token, TimeFrameCandle currentCandle, Trade trade)
		{
			return trade.Time >= currentCandle.Time + currentCandle.TimeFrame;
		}
	}

	/// <summary>
	/// Строит свечи объема; аргумент - объем.
	/// </summary>
	public class VolumeCandleFactory : CandleFactory<VolumeCandle>
	{
		/// <summary>
		/// Создать свечу со временем сделки.
		/// </summary>
		public override VolumeCandle CreateNewCandle(CandleToken token, Trade trade)
		{
			return new VolumeCandle { Time = trade.Time };
		}

		/// <summary>
		/// Завершена ли свеча: ее суммарный объем достиг аргумента.
		/// </summary>
		public override bool IsCandleFinished(CandleToken token, VolumeCandle currentCandle, Trade trade)
		{
			return currentCandle.TotalVolume >= Convert.ToInt64(token.Arg);
		}
	}

	/// <summary>
	/// Строит свечи по количеству сделок; аргумент - количество сделок.
	/// </summary>
	public class TickCandleFactory : CandleFactory<TickCandle>
	{
		/// <summary>
		/// Создать свечу со временем сделки и одной сделкой.
		/// </summary>
		public override TickCandle CreateNewCandle(CandleToken token, Trade trade)
		{
			return new TickCandle { Time = trade.Time, TradeCount = 1 };
		}

		/// <summary>
		/// Учесть сделку в счетчике свечи и сообщить, было ли уже набрано количество сделок из аргумента.
		/// </summary>
		public override bool IsCandleFinished(CandleToken token, TickCandle currentCandle, Trade trade)
		{
			return currentCandle.TradeCount++ >= Convert.ToInt32(token.Arg);
		}
	}

	/// <summary>
	/// Строит свечи диапазона цены; аргумент - диапазон цены.
	/// </summary>
	public class RangeCandleFactory : CandleFactory<RangeCandle>
	{
		/// <summary>
		/// Создать свечу со временем сделки.
		/// </summary>
		public override RangeCandle CreateNewCandle(CandleToken token, Trade trade)
		{
			return new RangeCandle { Time = trade.Time };
		}

		/// <summary>
		/// Завершена ли свеча: разница максимальной и минимальной цены достигла аргумента.
		/// </summary>
		public override bool IsCandleFinished(CandleToken token, RangeCandle currentCandle, Trade trade)
		{
			return currentCandle.HighPrice - currentCandle.LowPrice >= Convert.ToDouble(token.Arg);
		}
	}
}
