namespace Ecng.Trading.Algo.Candles
{
	using System;
	using System.Collections.Generic;

	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// A series of candles of one type, security and argument.
	/// </summary>
	public class CandleToken
	{
		public CandleToken(ICandleManager manager, Type candleType, Security security, object arg)
			: this(candleType, security, arg)
		{
			Manager = manager;
		}

		public CandleToken(Type candleType, Security security, object arg)
		{
			if (candleType == null)
				throw new ArgumentNullException("candleType");

			if (security == null)
				throw new ArgumentNullException("security");

			CandleType = candleType;
			Security = security;
			Arg = arg;
		}

		public ICandleManager Manager { get; private set; }

		public Type CandleType { get; private set; }

		public Security Security { get; private set; }

		public object Arg { get; private set; }

		/// <summary>Set when the series must first be built from the source's history.</summary>
		public bool IsNonNative { get; private set; }

		public void Touch(bool isNonNative)
		{
			IsNonNative = isNonNative;
		}

		internal virtual Candle GetCandle()
		{
			return null;
		}

		internal virtual void ProcessTrades(object factory, IEnumerable<Trade> trades)
		{
		}
	}

	/// <summary>
	/// A manager of candle series.
	/// </summary>
	public interface ICandleManager
	{
		event Action<CandleToken, IEnumerable<Candle>> NewCandles;
		event Action<CandleToken, IEnumerable<Candle>> CandlesChanged;
		event Action<CandleToken, IEnumerable<Candle>> CandlesFinished;
		event Action<Exception> ProcessDataError;

		TimeFrameCandle GetTimeFrameCandle(Security security, TimeSpan timeFrame, DateTime time);
		IEnumerable<TCandle> GetCandles<TCandle, TArg>(Security security, TArg arg, int candleCount) where TCandle : Candle, new();
		IEnumerable<TCandle> GetCandles<TCandle, TArg>(Security security, TArg arg, Ecng.ComponentModel.Range<DateTime> timeRange) where TCandle : Candle, new();
		TCandle GetLastCandle<TCandle, TArg>(Security security, TArg arg) where TCandle : Candle, new();
		Candle GetLastCandle(CandleToken token);
		bool IsCandlesRegistered<TCandle, TArg>(Security security, TArg arg) where TCandle : Candle, new();
		CandleToken RegisterCandles<TCandle, TArg>(Security security, TArg arg) where TCandle : Candle, new();
		void UnRegisterCandles(CandleToken token);
	}

	/// <summary>
	/// Helpers of candle managers.
	/// </summary>
	public static class CandleManagerHelper
	{
		/// <summary>The candle of the frame holding the security's market time, or null.</summary>
		public static TimeFrameCandle GetCurrentTimeFrameCandle(this ICandleManager manager, Security security, TimeSpan timeFrame)
		{
			if (manager == null)
				throw new ArgumentNullException("manager");

			return manager.GetTimeFrameCandle(security, timeFrame, TraderHelper.GetFrameStart(security.Trader.MarketTime, timeFrame));
		}
	}
}
