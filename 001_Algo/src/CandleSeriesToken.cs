/*
 * Holds the state of one candle series for one instrument and one parameter value. It keeps a
 * multi-map of candles keyed by date, the candle currently being formed, and the parameter as a
 * tag. Trade processing goes back to the owning CandleManager's ProcessCandles, which receives
 * this token and a factory cast to CandleFactory<T>.
 */
using System;
using System.Collections.Generic;

using Ecng.Collections;
using Ecng.Serialization;
using Ecng.Trading.Algo.Candles;
using Ecng.Trading.BusinessEntities;

sealed class CandleSeriesToken<T, P> : CandleToken
	where T : Candle, new()
{
	private SynchronizedMultiDictionary<DateTime, T> _candles;
	private T _currentCandle;
	private P _tag;

	public CandleSeriesToken(CandleManager manager, Security instrument, P param)
		: base(manager, typeof(T), instrument, param)
	{
		_candles = new SynchronizedMultiDictionary<DateTime, T>();
		_tag = param;
	}

	public SynchronizedMultiDictionary<DateTime, T> GetCandlesByDate()
	{
		return _candles;
	}

	public T GetCurrentCandle()
	{
		return _currentCandle;
	}

	public void SetCurrentCandle(T candle)
	{
		// GetCandle returns whatever was last stored here, so a caller that never calls this gets
		// the default of T.
		_currentCandle = candle;
	}

	public P GetTag()
	{
		return _tag;
	}

	internal override void ProcessTrades(object factory, IEnumerable<Trade> trades)
	{
		((CandleManager)Manager).ProcessCandles<T, P>(this, (CandleFactory<T>)factory, trades);
	}

	internal override Candle GetCandle()
	{
		return GetCurrentCandle();
	}
}
