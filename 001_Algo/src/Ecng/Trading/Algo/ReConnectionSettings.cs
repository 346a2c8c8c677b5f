/*
 * Holds the automatic reconnection settings that assembly code reads and updates. Each TimeSpan
 * setter rejects negative values, and each attempt-count setter rejects values below -1. Only
 * ExportTimeOutInterval reports a change back to the owner, through the callback passed to the
 * constructor. The three events can only be raised through the internal Raise methods, so outside
 * code can subscribe to them but not fire them.
 */
using System;
using Ecng.Common;
using Ecng.Trading.BusinessEntities;

namespace Ecng.Trading.Algo
{
	/// <summary>
	/// Настройки автоматического переподключения.
	/// </summary>
	public class ReConnectionSettings
	{
		/// <summary>
		/// Called only from the ExportTimeOutInterval setter, and only when the stored value
		/// actually changes.
		/// </summary>
		private readonly Action _reConnectionSettingsChanged;
		private TimeSpan _interval;
		private WorkingTime _workingTime;
		private int _connectingAttemptCount;
		private int _reConnectingAttemptCount;
		private TimeSpan _connectDisconnectTimeOutInterval;
		private TimeSpan _exportTimeOutInterval;
		private Action _connectionRestored;
		private Action<Exception> _connectionAttemptError;
		private Action _exportTimeOut;
		private bool _isReStartExport;

		/// <summary>
		/// Internal, so only code in this assembly can create settings. A null callback is rejected
		/// here because the export setter calls it without any check.
		/// </summary>
		internal ReConnectionSettings(Action reConnectionSettingsChanged)
		{
			if (reConnectionSettingsChanged == null)
				throw new ArgumentNullException("reConnectionSettingsChanged");

			_reConnectionSettingsChanged = reConnectionSettingsChanged;

			// Defaults: 0 connecting attempts, 100 reconnecting attempts, a 10 second interval and
			// a 60 second connect/disconnect timeout. The export timeout is not set, so it stays
			// TimeSpan.Zero.
			_connectingAttemptCount = 0;
			_reConnectingAttemptCount = 100;
			_isReStartExport = false;
			_interval = TimeSpan.FromSeconds(10.0);
			_workingTime = new WorkingTime();
			_connectDisconnectTimeOutInterval = TimeSpan.FromSeconds(60);
		}

		/// <summary>
		/// Интервал между попытками переподключения.
		/// </summary>
		public TimeSpan Interval
		{
			get { return _interval; }
			set
			{
				if (value < TimeSpan.Zero)
					throw new ArgumentOutOfRangeException("value", value, StringPool.ResolveString(1215177598));

				_interval = value;
			}
		}

		/// <summary>
		/// Время работы терминала.
		/// </summary>
		public WorkingTime WorkingTime
		{
			get { return _workingTime; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");

				_workingTime = value;
			}
		}

		/// <summary>
		/// Количество подключений.
		/// </summary>
		public int ConnectingAttemptCount
		{
			get { return _connectingAttemptCount; }
			set
			{
				// The lowest accepted value is -1, so -2 throws. The same rule applies to
				// ReConnectingAttemptCount.
				if (value < -1)
					throw new ArgumentOutOfRangeException("value", value, StringPool.ResolveString(1215177598));

				_connectingAttemptCount = value;
			}
		}

		/// <summary>
		/// Количество переподключений.
		/// </summary>
		public int ReConnectingAttemptCount
		{
			get { return _reConnectingAttemptCount; }
			set
			{
				if (value < -1)
					throw new ArgumentOutOfRangeException("value", value, StringPool.ResolveString(1215177598));

				_reConnectingAttemptCount = value;
			}
		}

		public bool IsReStartExport 
		{
			get { return _isReStartExport; }
			set { _isReStartExport = value; }
		}

		/// <summary>
		/// Конечный для попыток соединения и разъединения.
		/// </summary>
		public TimeSpan ConnectDisconnectTimeOutInterval
		{
			get { return _connectDisconnectTimeOutInterval; }
			set
			{
				if (value < TimeSpan.Zero)
					throw new ArgumentOutOfRangeException("value", value, StringPool.ResolveString(1215177598));

				_connectDisconnectTimeOutInterval = value;
			}
		}

		/// <summary>
		/// Таймаут экспорта.
		/// </summary>
		public TimeSpan ExportTimeOutInterval
		{
			get { return _exportTimeOutInterval; }
			set
			{
				if (value < TimeSpan.Zero)
					throw new ArgumentOutOfRangeException("value", value, StringPool.ResolveString(1215177598));

				// Setting 30 seconds twice calls the owner callback only on the first set. The
				// second set returns here before the callback.
				if (_exportTimeOutInterval == value)
					return;

				_exportTimeOutInterval = value;
				_reConnectionSettingsChanged();
			}
		}

		/// <summary>
		/// Событие восстановления подключения.
		/// </summary>
		public event Action ConnectionRestored
		{
			add { _connectionRestored += value; }
			remove { _connectionRestored -= value; }
		}

		/// <summary>
		/// Событие ошибки подключения к серверу трейдинга.
		/// </summary>
		public event Action<Exception> ConnectionAttemptError
		{
			add { _connectionAttemptError += value; }
			remove { _connectionAttemptError -= value; }
		}

		/// <summary>
		/// Событие таймаута экспорта.
		/// </summary>
		public event Action ExportTimeOut
		{
			add { _exportTimeOut += value; }
			remove { _exportTimeOut -= value; }
		}

		/// <summary>
		/// The backing delegates are private, so these internal methods are the only way the
		/// assembly fires the events.
		/// </summary>
		internal void RaiseConnectionRestored()
		{
			_connectionRestored.SafeInvoke();
		}

		internal void RaiseConnectionAttemptError(Exception error)
		{
			_connectionAttemptError.SafeInvoke(error);
		}

		internal void RaiseExportTimeOut()
		{
			_exportTimeOut.SafeInvoke();
		}
	}
}
