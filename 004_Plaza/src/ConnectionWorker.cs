using System;
using System.Threading;

using Ecng.Common;

/// <summary>
/// Рабочий поток соединения Plaza.
/// </summary>
internal sealed class ConnectionWorker
{
	private Action _stopAction;
	private Thread _thread;
	private bool _isRunning;
	private IGatewayConnection _session;

	/// <summary>
	/// A worker starts out in the running state; the loop ends only after RequestStop.
	/// </summary>
	public ConnectionWorker()
	{
		SetIsRunning(true);
	}

	/// <summary>
	/// Поток операции.
	/// </summary>
	public Thread Thread()
	{
		return _thread;
	}

	public void SetThread(Thread value)
	{
		_thread = value;
	}

	/// <summary>
	/// Выполняется ли рабочий цикл.
	/// </summary>
	public bool IsRunning()
	{
		return _isRunning;
	}

	private void SetIsRunning(bool value)
	{
		_isRunning = value;
	}

	/// <summary>
	/// Соединение для данной операции.
	/// </summary>
	public IGatewayConnection Session()
	{
		return _session;
	}

	public void SetSession(IGatewayConnection value)
	{
		_session = value;
	}

	/// <summary>
	/// Запустить поток.
	/// </summary>
	public void Start()
	{
		ThreadingHelper.Launch(Thread());
	}

	/// <summary>
	/// Остановить рабочий цикл и запомнить действие, вызываемое после остановки.
	/// </summary>
	/// <param name="action">Действие после остановки.</param>
	public void RequestStop(Action action)
	{
		if (action == null)
			throw new ArgumentNullException(ResourceStrings.DecodeString(1600607167));

		_stopAction = action;
		// Only clears the flag; the loop notices at its next pass, after any pending sleep.
		SetIsRunning(false);
	}

	/// <summary>
	/// Произвести действие после остановки, если оно было задано.
	/// </summary>
	public void RaiseStopped()
	{
		_stopAction.SafeInvoke();
	}
}
