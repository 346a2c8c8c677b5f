/*
 * Writes strategy log messages into WPF log views, choosing in order a given LogControl, a given
 * LogWindow, or one window per strategy created on demand. WriteMessage takes the dispatcher of
 * that target, or the application's dispatcher when neither was given, then builds and adds the
 * entry inside GuiSync.
 */
namespace Ecng.Trading.Xaml
{
	using System;
	using System.Windows;
	using System.Windows.Threading;

	using Ecng.Xaml;
	using Ecng.Common;
	using Ecng.Collections;

	using Ecng.Trading.Algo.Strategies;
	using Ecng.Trading.Algo.Logging;

	public class GuiStrategyLogger : StrategyLogger
	{
		private readonly LogWindow _window;
		private readonly LogControl _control;
		/// <summary>
		/// Filled only when neither a control nor a window was given; SafeAdd creates, titles and
		/// shows a window on a strategy's first message and returns that same window afterwards.
		/// </summary>
		private readonly SynchronizedDictionary<Strategy, LogWindow> _windows = new SynchronizedDictionary<Strategy, LogWindow>();

		public GuiStrategyLogger()
		{
		}

		public GuiStrategyLogger(LogWindow window)
		{
			if (window == null)
				throw new ArgumentNullException("window");

			_window = window;
		}

		public GuiStrategyLogger(LogControl control)
		{
			if (control == null)
				throw new ArgumentNullException("control");

			_control = control;
		}

		public override void WriteMessage(Strategy strategy, StrategyErrorStates state, string message)
		{
			// Runs on the dispatcher that owns the target controls, so it may be called from any thread.
			var dispatcher = _control != null ? _control.Dispatcher : (_window != null ? _window.Dispatcher : Application.Current.Dispatcher);

			dispatcher.GuiSync(() =>
			{
				var entry = new LogEntry { ErrorState = state, Message = message, Time = DateTime.Now, Strategy = strategy };

				// A control, when given, takes every entry regardless of strategy.
				if (_control != null)
				{
					_control.Entries.Add(entry);
					return;
				}

				var logWindow = _window;

				if (logWindow == null)
				{
					logWindow = _windows.SafeAdd(strategy, s =>
					{
						var newWindow = new LogWindow { Title = s.ToString() };
						newWindow.Show();
						return newWindow;
					});
				}

				logWindow.Entries.Add(entry);
			});
		}
	}
}
