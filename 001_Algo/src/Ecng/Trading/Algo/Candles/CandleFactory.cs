/*
 * Abstract base where subclasses build a TCandle from a token and trade, and decide whether the
 * current candle is finished.
 */
namespace Ecng.Trading.Algo.Candles
{
	using Ecng.Trading.BusinessEntities;

	public abstract class CandleFactory<TCandle>
		where TCandle : Candle
	{
		public abstract TCandle CreateNewCandle(CandleToken token, Trade trade);
		public abstract bool IsCandleFinished(CandleToken token, TCandle currentCandle, Trade trade);
	}
}
