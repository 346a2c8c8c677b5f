/*
 * Wraps a candle manager so that its four events reach subscribers through the EventDispatcher
 * inherited from GuiObject rather than directly on the thread that raised them. Each constructor
 * passes the inner manager to the CandleManager setter, which rejects null and attaches one
 * private handler per event. Each handler queues a call of the matching public event onto
 * EventDispatcher. Query and registration methods forward straight to the inner manager with no
 * marshalling. DisposeManaged detaches the same four handlers before base disposal.
 */
namespace Ecng.Trading.Xaml
{
	using System;
	using System.Windows.Threading;
	using System.Collections.Generic;

	using Ecng.Common;
	using Ecng.ComponentModel;
	using Ecng.Trading.Algo.Candles;
	using Ecng.Trading.BusinessEntities;

	public class GuiCandleManager<T> : GuiObject, ICandleManager
		where T : ICandleManager
	{
		private T _candleManager;

		public GuiCandleManager(T candleManager)
		{
			CandleManager = candleManager;
		}

		public GuiCandleManager(T candleManager, Dispatcher dispatcher)
			: base(dispatcher)
		{
			CandleManager = candleManager;
		}

		public GuiCandleManager(T candleManager, Dispatcher dispatcher, TimeSpan interval)
			: base(dispatcher, interval)
		{
			CandleManager = candleManager;
		}

		public T CandleManager
		{
			get { return _candleManager; }
			// Only the constructors call this setter, so each instance attaches its handlers to
			// one inner manager, once.
			private set
			{
				if (value.IsNull())
					throw new ArgumentNullException();

				_candleManager = value;
				_candleManager.NewCandles += NewCandlesHandler;
				_candleManager.CandlesChanged += CandlesChangedHandler;
				_candleManager.CandlesFinished += CandlesFinishedHandler;
				_candleManager.ProcessDataError += ProcessDataErrorHandler;
			}
		}

		/// <summary>
		/// Backing delegate for NewCandles; the explicit add and remove keep subscribers on this
		/// wrapper rather than on the inner manager.
		/// </summary>
		private Action<CandleToken, IEnumerable<Candle>> _newCandles;

		/// <summary>
		/// Новые свечи.
		/// </summary>
		public event Action<CandleToken, IEnumerable<Candle>> NewCandles
		{
			add { _newCandles += value; }
			remove { _newCandles -= value; }
		}

		private void NewCandlesHandler(CandleToken token, IEnumerable<Candle> candles)
		{
			// The queued lambda captures token and candles but reads _newCandles only when it
			// runs, so handlers added or removed before then decide who is called.
			EventDispatcher.Add(() => _newCandles.SafeInvoke(token, candles));
		}

		private Action<CandleToken, IEnumerable<Candle>> _candlesChanged;

		/// <summary>
		/// Изменённые свечи.
		/// </summary>
		public event Action<CandleToken, IEnumerable<Candle>> CandlesChanged
		{
			add { _candlesChanged += value; }
			remove { _candlesChanged -= value; }
		}

		private void CandlesChangedHandler(CandleToken token, IEnumerable<Candle> candles)
		{
			EventDispatcher.Add(() => _candlesChanged.SafeInvoke(token, candles));
		}

		private Action<CandleToken, IEnumerable<Candle>> _candlesFinished;

		/// <summary>
		/// Окончание обработки данных для свечей.
		/// </summary>
		public event Action<CandleToken, IEnumerable<Candle>> CandlesFinished
		{
			add { _candlesFinished += value; }
			remove { _candlesFinished -= value; }
		}

		private void CandlesFinishedHandler(CandleToken token, IEnumerable<Candle> candles)
		{
			EventDispatcher.Add(() => _candlesFinished.SafeInvoke(token, candles));
		}

		/// <summary>
		/// Errors from the inner manager take the same queued route as the candle events.
		/// </summary>
		private Action<Exception> _processDataError;

		public event Action<Exception> ProcessDataError
		{
			add { _processDataError += value; }
			remove { _processDataError -= value; }
		}

		private void ProcessDataErrorHandler(Exception error)
		{
			EventDispatcher.Add(() => _processDataError.SafeInvoke(error));
		}

		/// <summary>
		/// The query and registration methods are synchronous pass-throughs, so their results
		/// return on the caller's thread, unlike the events.
		/// </summary>
		public TimeFrameCandle GetTimeFrameCandle(Security security, TimeSpan timeFrame, DateTime time)
		{
			return CandleManager.GetTimeFrameCandle(security, timeFrame, time);
		}

		public IEnumerable<TCandle> GetCandles<TCandle, TArg>(Security security, TArg arg, int candleCount)
			where TCandle : Candle, new()
		{
			return CandleManager.GetCandles<TCandle, TArg>(security, arg, candleCount);
		}

		public IEnumerable<TCandle> GetCandles<TCandle, TArg>(Security security, TArg arg, Range<DateTime> timeRange)
			where TCandle : Candle, new()
		{
			return CandleManager.GetCandles<TCandle, TArg>(security, arg, timeRange);
		}

		public TCandle GetLastCandle<TCandle, TArg>(Security security, TArg arg)
			where TCandle : Candle, new()
		{
			return CandleManager.GetLastCandle<TCandle, TArg>(security, arg);
		}

		public Candle GetLastCandle(CandleToken token)
		{
			return CandleManager.GetLastCandle(token);
		}

		public bool IsCandlesRegistered<TCandle, TArg>(Security security, TArg arg)
			where TCandle : Candle, new()
		{
			return CandleManager.IsCandlesRegistered<TCandle, TArg>(security, arg);
		}

		public CandleToken RegisterCandles<TCandle, TArg>(Security security, TArg arg)
			where TCandle : Candle, new()
		{
			return CandleManager.RegisterCandles<TCandle, TArg>(security, arg);
		}

		public void UnRegisterCandles(CandleToken token)
		{
			CandleManager.UnRegisterCandles(token);
		}

		/// <summary>
		/// Detaching stops the inner manager from calling this wrapper after disposal and from
		/// keeping it reachable through its event lists.
		/// </summary>
		protected override void DisposeManaged()
		{
			_candleManager.NewCandles -= NewCandlesHandler;
			_candleManager.CandlesChanged -= CandlesChangedHandler;
			_candleManager.CandlesFinished -= CandlesFinishedHandler;
			_candleManager.ProcessDataError -= ProcessDataErrorHandler;

			base.DisposeManaged();
		}
	}
}
