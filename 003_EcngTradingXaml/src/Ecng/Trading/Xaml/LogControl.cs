/*
 * Shows log entries as rows of a four-column list view backed by the observable collection that
 * Entries exposes; the time column alone is bound through TimeFormat, which rebuilds its binding
 * each time the format is set.
 */
namespace Ecng.Trading.Xaml
{
	using System.Collections.Generic;
	using System.Windows.Controls;
	using System.Windows.Data;

	using Ecng.Xaml;

	/// <summary>
	/// A list of log entries: time, strategy, error state and message.
	/// </summary>
	public class LogControl : UserControl
	{
		/// <summary>
		/// Items source of the list view, so adding or removing entries here changes the rows
		/// shown.
		/// </summary>
		private readonly ThreadSafeObservableCollection<LogEntry> _entries = new ThreadSafeObservableCollection<LogEntry>();
		/// <summary>
		/// Kept as a field so that TimeFormat can replace its binding after construction.
		/// </summary>
		private readonly GridViewColumn _timeColumn = new GridViewColumn { Header = "Time" };
		private string _timeFormat;

		public LogControl()
		{
			var view = new GridView();
			view.Columns.Add(_timeColumn);
			view.Columns.Add(new GridViewColumn { Header = "Strategy", DisplayMemberBinding = new Binding("Strategy") });
			view.Columns.Add(new GridViewColumn { Header = "ErrorState", DisplayMemberBinding = new Binding("ErrorState") });
			view.Columns.Add(new GridViewColumn { Header = "Message", DisplayMemberBinding = new Binding("Message") });

			Content = new ListView { View = view, ItemsSource = _entries };
			// Gives the time column its first binding, with milliseconds.
			TimeFormat = "HH:mm:ss.fff";
		}

		/// <summary>
		/// The format of the entries' time.
		/// </summary>
		public string TimeFormat
		{
			get { return _timeFormat; }
			set
			{
				_timeFormat = value;
				// A WPF binding cannot be changed once it is in use, so a new one is set; for
				// example, "HH:mm" shows a time as 14:05.
				_timeColumn.DisplayMemberBinding = new Binding("Time") { StringFormat = value };
			}
		}

		/// <summary>
		/// The entries shown.
		/// </summary>
		public IList<LogEntry> Entries
		{
			get { return _entries; }
		}
	}
}
