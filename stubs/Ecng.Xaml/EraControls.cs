// Stand-in for the maker's Ecng.Xaml library: the hidable window, the thread-safe observable collection and the UI-thread helpers of the older WPF controls.
namespace Ecng.Xaml
{
	using System;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Threading;

	/// <summary>
	/// A window that hides instead of closing.
	/// </summary>
	public class HidableWindow : Window
	{
		/// <inheritdoc />
		protected override void OnClosing(CancelEventArgs e)
		{
			e.Cancel = true;
			Hide();
			base.OnClosing(e);
		}
	}

	/// <summary>
	/// An observable collection that makes its changes on the thread that created it, whichever thread calls.
	/// </summary>
	public class ThreadSafeObservableCollection<T> : ObservableCollection<T>
	{
		private readonly Dispatcher _dispatcher = Dispatcher.CurrentDispatcher;

		/// <inheritdoc />
		protected override void InsertItem(int index, T item) => _dispatcher.GuiSync(() => base.InsertItem(index, item));

		/// <inheritdoc />
		protected override void SetItem(int index, T item) => _dispatcher.GuiSync(() => base.SetItem(index, item));

		/// <inheritdoc />
		protected override void RemoveItem(int index) => _dispatcher.GuiSync(() => base.RemoveItem(index));

		/// <inheritdoc />
		protected override void MoveItem(int oldIndex, int newIndex) => _dispatcher.GuiSync(() => base.MoveItem(oldIndex, newIndex));

		/// <inheritdoc />
		protected override void ClearItems() => _dispatcher.GuiSync(() => base.ClearItems());
	}

	/// <summary>
	/// Running actions on a dispatcher's thread and placing elements.
	/// </summary>
	public static class GuiHelper
	{
		/// <summary>Runs the action on the dispatcher's thread and waits for it.</summary>
		public static void GuiSync(this Dispatcher dispatcher, Action action)
		{
			if (dispatcher == null)
				throw new ArgumentNullException(nameof(dispatcher));

			if (dispatcher.CheckAccess())
				action();
			else
				dispatcher.Invoke(action);
		}

		/// <summary>Runs the action on the object's thread and waits for it.</summary>
		public static void GuiSync(this DispatcherObject obj, Action action) => obj.Dispatcher.GuiSync(action);

		/// <summary>Puts the element into the column of its grid.</summary>
		public static void SetColumn(this UIElement element, int column) => Grid.SetColumn(element, column);
	}
}

namespace Ecng.ComponentModel
{
	using System;
	using System.Threading;
	using System.Windows.Threading;

	using Ecng.Common;

	/// <summary>
	/// An object whose events reach their handlers on a GUI thread, through <see cref="EventDispatcher"/>.
	/// </summary>
	public class GuiObject : Disposable
	{
		private sealed class GuiEventDispatcher : EventDispatcher
		{
			private readonly Dispatcher _dispatcher;
			private readonly TimeSpan _interval;
			private DateTime _last;

			public GuiEventDispatcher(Dispatcher dispatcher, TimeSpan interval)
				: base(error => dispatcher.BeginInvoke(() => throw error))
			{
				_dispatcher = dispatcher;
				_interval = interval;
			}

			// Handlers run on the GUI thread at most once per interval.
			protected override void Invoke(Action action)
			{
				var wait = _last + _interval - DateTime.UtcNow;

				if (wait > TimeSpan.Zero)
					Thread.Sleep(wait);

				_dispatcher.Invoke(action);
				_last = DateTime.UtcNow;
			}
		}

		public GuiObject()
			: this(Dispatcher.CurrentDispatcher)
		{
		}

		public GuiObject(Dispatcher dispatcher)
			: this(dispatcher, TimeSpan.Zero)
		{
		}

		public GuiObject(Dispatcher dispatcher, TimeSpan interval)
		{
			if (dispatcher == null)
				throw new ArgumentNullException(nameof(dispatcher));

			EventDispatcher = new GuiEventDispatcher(dispatcher, interval);
		}

		/// <summary>Queues the object's events for the GUI thread.</summary>
		public EventDispatcher EventDispatcher { get; }

		/// <inheritdoc />
		protected override void DisposeManaged()
		{
			EventDispatcher.Dispose();
			base.DisposeManaged();
		}
	}
}
