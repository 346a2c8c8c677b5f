/*
 * A hidable window that passes its time format and entry list straight through to its XAML log
 * control.
 */
using Ecng.Xaml;

namespace Ecng.Trading.Xaml
{
	using System.Windows;
	using System.Collections.Generic;

	public partial class LogWindow : HidableWindow
	{
		public LogWindow()
		{
			// Must run first, since it creates _logControl, which both properties use.
			InitializeComponent();
		}

		public string TimeFormat
		{
			get { return _logControl.TimeFormat; }
			set { _logControl.TimeFormat = value; }
		}

		public IList<LogEntry> Entries
		{
			get { return _logControl.Entries; }
		}
	}
}
