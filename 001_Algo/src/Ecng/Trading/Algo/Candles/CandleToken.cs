namespace Ecng.Trading.Algo.Candles
{
	using System;
	using System.Collections.Generic;

	using Ecng.ComponentModel;
	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// Серия свечей одного типа, инструмента и аргумента.
	/// </summary>
	public class CandleToken
	{
		/// <summary>
		/// Создать <see cref="CandleToken"/>.
		/// </summary>
		/// <param name="manager">Менеджер свечей, которому принадлежит серия.</param>
		/// <param name="candleType">Тип свечей.</param>
		/// <param name="security">Инструмент.</param>
		/// <param name="arg">Аргумент свечей (тайм-фрейм, объем, количество сделок или диапазон цены).</param>
		public CandleToken(ICandleManager manager, Type candleType, Security security, object arg)
			: this(candleType, security, arg)
		{
			Manager = manager;
		}

		/// <summary>
		/// Создать <see cref="CandleToken"/>.
		/// </summary>
		/// <param name="candleType">Тип свечей.</param>
		/// <param name="security">Инструмент.</param>
		/// <param name="arg">Аргумент свечей (тайм-фрейм, объем, количество сделок или диапазон цены).</param>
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

		/// <summary>
		/// Менеджер свечей, которому принадлежит серия.
		/// </summary>
		public ICandleManager Manager { get; private set; }

		/// <summary>
		/// Тип свечей.
		/// </summary>
		public Type CandleType { get; private set; }

		/// <summary>
		/// Инструмент.
		/// </summary>
		public Security Security { get; private set; }

		/// <summary>
		/// Аргумент свечей.
		/// </summary>
		public object Arg { get; private set; }

		/// <summary>
		/// Установлен, когда серию нужно сначала построить по истории источника.
		/// </summary>
		public bool IsNonNative { get; private set; }

		/// <summary>
		/// Установить <see cref="IsNonNative"/>.
		/// </summary>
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
	/// Менеджер серий свечей.
	/// </summary>
	public interface ICandleManager
	{
		/// <summary>
		/// Событие появления новых свечей.
		/// </summary>
		event Action<CandleToken, IEnumerable<Candle>> NewCandles;
		/// <summary>
		/// Событие изменения свечей.
		/// </summary>
		event Action<CandleToken, IEnumerable<Candle>> CandlesChanged;
		/// <summary>
		/// Событие завершения свечей.
		/// </summary>
		event Action<CandleToken, IEnumerable<Candle>> CandlesFinished;
		/// <summary>
		/// Событие ошибки обработки данных.
		/// </summary>
		event Action<Exception> ProcessDataError;

		/// <summary>
		/// Получить свечу тайм-фрейма, начинающуюся в указанное время.
		/// </summary>
		TimeFrameCandle GetTimeFrameCandle(Security security, TimeSpan timeFrame, DateTime time);
		/// <summary>
		/// Получить свечи последних <paramref name="candleCount"/> времен.
		/// </summary>
		IEnumerable<TCandle> GetCandles<TCandle, TArg>(Security security, TArg arg, int candleCount) where TCandle : Candle, new();
		/// <summary>
		/// Получить свечи, время которых попадает в диапазон.
		/// </summary>
		IEnumerable<TCandle> GetCandles<TCandle, TArg>(Security security, TArg arg, Range<DateTime> timeRange) where TCandle : Candle, new();
		/// <summary>
		/// Получить последнюю свечу серии инструмента и аргумента.
		/// </summary>
		TCandle GetLastCandle<TCandle, TArg>(Security security, TArg arg) where TCandle : Candle, new();
		/// <summary>
		/// Получить последнюю свечу серии.
		/// </summary>
		Candle GetLastCandle(CandleToken token);
		/// <summary>
		/// Зарегистрирована ли серия свечей инструмента и аргумента.
		/// </summary>
		bool IsCandlesRegistered<TCandle, TArg>(Security security, TArg arg) where TCandle : Candle, new();
		/// <summary>
		/// Зарегистрировать серию свечей инструмента и аргумента.
		/// </summary>
		CandleToken RegisterCandles<TCandle, TArg>(Security security, TArg arg) where TCandle : Candle, new();
		/// <summary>
		/// Удалить регистрацию серии свечей.
		/// </summary>
		void UnRegisterCandles(CandleToken token);
	}

	/// <summary>
	/// Вспомогательные методы для менеджеров свечей.
	/// </summary>
	public static class CandleManagerHelper
	{
		/// <summary>
		/// Получить свечу тайм-фрейма, в который попадает биржевое время инструмента, или null.
		/// </summary>
		public static TimeFrameCandle GetCurrentTimeFrameCandle(this ICandleManager manager, Security security, TimeSpan timeFrame)
		{
			if (manager == null)
				throw new ArgumentNullException("manager");

			return manager.GetTimeFrameCandle(security, timeFrame, TraderHelper.GetFrameStart(security.Trader.MarketTime, timeFrame));
		}
	}
}
