/*
 * Watches an ITrader's connection and data export using timers. Connect2 and Disconnect start a
 * timeout monitor that ends as a success when the trader raises Connected or Disconnected. If the
 * timeout or a connection error comes first, ProcessException ends the monitor and, for a connect,
 * starts a connect-retry timer. A separate path handles connection errors after a successful
 * connect by starting a reconnect-retry timer. An export watchdog restarts export when
 * NewDataExported has not fired within the configured interval.
 */
using System;
using System.Threading;

using Ecng.Common;

using Ecng.Trading.Algo;
using Ecng.Trading.BusinessEntities;

sealed class TraderConnectionWatcher : Disposable
{
	/// <summary>
	/// Serializes the connect and reconnect retry callbacks, which read and change the waiting
	/// flags and attempt counters.
	/// </summary>
	private readonly object _sync = new object();
	private readonly Action _printCurrDayStat;
	private readonly Action<Exception> _errorLog;
	private readonly Action _noDataNotify;
	private ITrader _trader;
	private ReConnectionSettings _reConnectionSettings;
	/// <summary>
	/// StartState means no connect or disconnect monitor is active; StopMonitoring always resets to
	/// it.
	/// </summary>
	private ConnectionState _state;
	private Timer _monitor;
	private Timer _connectionTimer;
	private Timer _reconnectionTimer;
	private Timer _noDataExpectedTimer;
	/// <summary>
	/// Set only by StopMonitoring; it gates reconnection in OnConnectionError.
	/// </summary>
	private bool _isConnected;
	/// <summary>
	/// Each waiting flag marks an active retry timer, and the matching Stop method clears it.
	/// </summary>
	private bool _waitingConnected;
	private bool _waitingReconnected;
	private int _connectingAttemptCount;
	private int _reconnectingAttemptCount;
	private DateTime _lastDataTime;

	public TraderConnectionWatcher(ITrader trader, Action printCurrDayStat, Action<Exception> errorLog, Action noDataNotify)
	{
		if (trader == null)
			throw new ArgumentNullException("trader");

		if (printCurrDayStat == null)
			throw new ArgumentNullException("printCurrDayStat");

		if (errorLog == null)
			throw new ArgumentNullException("errorLog");

		if (noDataNotify == null)
			throw new ArgumentNullException("noDataNotify");

		// Nothing else in this class calls OnNoNewDataExpected, so the export watchdog starts only
		// when the settings object invokes this callback.
		_reConnectionSettings = new ReConnectionSettings(OnNoNewDataExpected);
		_trader = trader;
		// These two handlers stay attached for the watcher's whole lifetime and are removed in
		// DisposeManaged.
		GetTrader().ConnectionError += OnConnectionError;
		GetTrader().NewDataExported += OnTraderNewDataExported;
		_printCurrDayStat = printCurrDayStat;
		_errorLog = errorLog;
		_noDataNotify = noDataNotify;
	}

	public ITrader GetTrader()
	{
		return _trader;
	}

	public ReConnectionSettings GetReConnectionSettings()
	{
		return _reConnectionSettings;
	}

	public void Connect2(Action onTimeOut)
	{
		// Ignored while a connect or disconnect monitor is active.
		if (_state != ConnectionState.StartState)
			return;

		_state = ConnectionState.Connect;
		InternalStartMonitoring(onTimeOut);
	}

	/// <summary>
	/// A disconnect during connect monitoring just ends that monitoring, with the trader not
	/// connected; a repeated disconnect is ignored.
	/// </summary>
	public void Disconnect(Action onTimeOut)
	{
		switch (_state)
		{
			case ConnectionState.Connect: StopMonitoring(false); return;
			case ConnectionState.DisConnect: return;
			default: _state = ConnectionState.DisConnect; break;
		}

		InternalStartMonitoring(onTimeOut);
	}

	private void InternalStartMonitoring(Action onTimeOut)
	{
		if (onTimeOut == null)
			throw new ArgumentNullException("onTimeOut");

		// A zero timeout sets up no handlers or timer, and _state keeps the value the caller set.
		if (GetReConnectionSettings().ConnectDisconnectTimeOutInterval == TimeSpan.Zero)
			return;

		// The completion event that matches the state ends monitoring as a success.
		if (_state == ConnectionState.Connect)
			GetTrader().Connected += StopConnectMonitoring;
		else
			GetTrader().Disconnected += StopConnectMonitoring;

		GetTrader().ConnectionError += ProcessException;

		// On timeout the failure path runs first, and then the caller's callback.
		_monitor = ThreadHelper.CreateTimer(GetReConnectionSettings().ConnectDisconnectTimeOutInterval, () =>
		{
			ProcessException(null);
			onTimeOut();
		});
	}

	private void ProcessException(Exception ex)
	{
		// Read before StopMonitoring resets _state to StartState.
		var isConnectMon = _state == ConnectionState.Connect;

		StopMonitoring(false);

		// A connect-retry timer is already running, so no second one starts.
		if (_waitingConnected)
			return;

		// Only failed connects are retried. ConnectingAttemptCount 0 disables retries, and a
		// negative value means no limit, because the check below needs a count above zero.
		if (isConnectMon && GetReConnectionSettings().ConnectingAttemptCount != 0)
		{
			_connectingAttemptCount = 0;
			_waitingConnected = true;
			_connectionTimer = ThreadHelper.CreateTimer(GetReConnectionSettings().Interval, () =>
			{
				lock (_sync)
				{
					if (!_waitingConnected)
						return;

					// Outside WorkingTime the tick is skipped and no attempt is counted.
					if (!TraderHelper.IsTradeTime(GetReConnectionSettings().WorkingTime, GetTrader()))
						return;

					// With a limit of 3 the counter reaches 4 after four attempts, and the next
					// tick disposes the timer.
					if (GetReConnectionSettings().ConnectingAttemptCount > 0 &&
						_connectingAttemptCount > GetReConnectionSettings().ConnectingAttemptCount)
						StopConnectionMonitoring();

					_connectingAttemptCount++;

					try
					{
						if (!GetTrader().IsConnected)
							GetTrader().Connect();
						else StopConnectionMonitoring();
					}
					catch (Exception exx)
					{
						// Exceptions are logged rather than leaving the timer callback.
						_errorLog(exx);
					}
				}
			});
		}
	}

	private void StopConnectMonitoring()
	{
		StopMonitoring(true);
	}

	/// <summary>
	/// Used for both success and failure: it unhooks the handlers attached for the current state
	/// and records the outcome.
	/// </summary>
	private void StopMonitoring(bool isConnected)
	{
		if (_monitor != null)
			_monitor.Dispose();

		GetTrader().ConnectionError -= ProcessException;

		switch (_state)
		{
			case ConnectionState.Connect:
				GetTrader().Connected -= StopConnectMonitoring;
				// Only a connect monitor that ended through Connected leaves _isConnected true.
				_isConnected = isConnected;
				break;
			case ConnectionState.DisConnect:
				GetTrader().Disconnected -= StopConnectMonitoring;
				_isConnected = false;
				break;
		}

		_state = ConnectionState.StartState;
	}

	protected void OnConnectionError(Exception ex)
	{
		// Runs only if reconnection is enabled, the last connect monitor succeeded, and no
		// reconnect timer is already active.
		if (GetReConnectionSettings().ReConnectingAttemptCount == 0 || !_isConnected || _waitingReconnected)
			return;

		_reconnectingAttemptCount = 0;
		_waitingReconnected = true;
		_reconnectionTimer = ThreadHelper.CreateTimer(GetReConnectionSettings().Interval, () =>
		{
			lock (_sync)
			{
				if (!_waitingReconnected)
					return;

				if (!TraderHelper.IsTradeTime(GetReConnectionSettings().WorkingTime, GetTrader()))
					return;

				// Follows the same limit rule as connect retries: 0 disables retries and a
				// negative value means no limit.
				if (GetReConnectionSettings().ReConnectingAttemptCount > 0 &&
					_reconnectingAttemptCount > GetReConnectionSettings().ReConnectingAttemptCount)
					StopReConnectionMonitoring();

				_reconnectingAttemptCount++;

				try
				{
					if (!GetTrader().IsConnected)
						GetTrader().Reconnect();
					else
					{
						// Once the trader is connected again, the day's statistics are printed and
						// export restarts if configured.
						StopReConnectionMonitoring();
						_printCurrDayStat();
						if (GetReConnectionSettings().IsReStartExport)
							GetTrader().ReStartExport();
					}
				}
				catch (Exception exx)
				{
					_errorLog(exx);
				}
			}
		});
	}

	private void OnTraderNewDataExported()
	{
		// Uses local time to match the DateTime.Now comparison in the watchdog.
		_lastDataTime = DateTime.Now;
	}

	private void OnNoNewDataExpected()
	{
		// A zero interval turns the watchdog off. Otherwise an existing timer is retimed rather
		// than replaced.
		var timeSpan = GetReConnectionSettings().ExportTimeOutInterval;

		if (timeSpan != TimeSpan.Zero)
		{
			if (_noDataExpectedTimer != null)
			{
				_noDataExpectedTimer.Change(timeSpan, timeSpan);
				return;
			}

			_noDataExpectedTimer = ThreadHelper.CreateTimer(timeSpan, () =>
			{
				// For example, with a 30 s interval and data last seen 45 s ago while export is
				// running, export restarts.
				if (GetTrader().IsExportRunning && DateTime.Now - _lastDataTime > GetReConnectionSettings().ExportTimeOutInterval)
				{
					_noDataNotify();
					GetTrader().ReStartExport();
				}
			});
		}
		else
			StopMontoringExportData();
	}

	private void StopMontoringExportData()
	{
		if (_noDataExpectedTimer == null)
			return;

		_noDataExpectedTimer.Dispose();
		_noDataExpectedTimer = null;
	}

	private void StopConnectionMonitoring()
	{
		// Returns at once when no timer exists, so repeated calls do nothing.
		if (_connectionTimer == null)
			return;

		_connectionTimer.Dispose();
		_connectionTimer = null;
		_waitingConnected = false;
	}

	private void StopReConnectionMonitoring()
	{
		if (_reconnectionTimer == null)
			return;

		_reconnectionTimer.Dispose();
		_reconnectionTimer = null;
		_waitingReconnected = false;
	}

	private enum ConnectionState
	{
		StartState,
		Connect,
		DisConnect
	}

	/// <summary>
	/// Stops every timer and any active monitor, then removes the two handlers attached in the
	/// constructor.
	/// </summary>
	protected override void DisposeManaged()
	{
		StopMontoringExportData();
		StopConnectionMonitoring();
		StopReConnectionMonitoring();
		StopMonitoring(false);

		GetTrader().NewDataExported -= OnTraderNewDataExported;
		GetTrader().ConnectionError -= OnConnectionError;

		base.DisposeManaged();
	}
}
