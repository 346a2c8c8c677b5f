namespace StockSharp.Xaml
{
	using System;
	using System.Windows.Controls;

	using Ecng.Xaml;

	using StockSharp.Algo.Logging;

	/// <summary>
	/// Shows log messages, one a line.
	/// </summary>
	public class LogControl : UserControl
	{
		private readonly ListBox _list = new();

		/// <summary>
		/// Initializes a new instance of the <see cref="LogControl"/>.
		/// </summary>
		public LogControl()
		{
			Content = _list;
		}

		/// <summary>Adds the message as a line.</summary>
		public void AddMessage(LogMessage message) => _list.Items.Add(message ?? throw new ArgumentNullException(nameof(message)));
	}

	/// <summary>
	/// Writes log messages into a <see cref="LogControl"/> on its UI thread.
	/// </summary>
	public class GuiLogListener : ILogListener
	{
		private readonly LogControl _control;

		/// <summary>
		/// Initializes a new instance of the <see cref="GuiLogListener"/>.
		/// </summary>
		public GuiLogListener(LogControl control)
		{
			_control = control ?? throw new ArgumentNullException(nameof(control));
		}

		/// <inheritdoc />
		public void WriteMessage(LogMessage message) => _control.GuiAsync(() => _control.AddMessage(message));
	}
}
