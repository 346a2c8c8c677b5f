// Stand-in for the maker's Ecng.Xaml library: running actions on a window's UI thread, dialogs, visibility and value casts.
namespace Ecng.Xaml
{
	using System;
	using System.Linq;
	using System.Windows;
	using System.Windows.Threading;

	/// <summary>
	/// Helpers for WPF objects.
	/// </summary>
	public static class XamlHelper
	{
		/// <summary>Queue the action on the object's dispatcher and return.</summary>
		public static void GuiAsync(this DispatcherObject obj, Action action)
		{
			if (obj == null)
				throw new ArgumentNullException(nameof(obj));

			obj.Dispatcher.BeginInvoke(action);
		}

		/// <summary>The window that holds the element, or null.</summary>
		public static Window GetWindow(this DependencyObject obj) => obj == null ? null : Window.GetWindow(obj);

		/// <summary>Shows the window as a dialog of the owner's window; true when it was confirmed.</summary>
		public static bool ShowModal(this Window window, DependencyObject owner)
		{
			if (window == null)
				throw new ArgumentNullException(nameof(window));

			var ownerWindow = owner as Window ?? owner.GetWindow();

			if (ownerWindow != null && ownerWindow != window)
				window.Owner = ownerWindow;

			return window.ShowDialog() == true;
		}

		/// <summary>The application's active window, else its main window.</summary>
		public static Window GetActiveOrMainWindow(this Application application)
		{
			if (application == null)
				throw new ArgumentNullException(nameof(application));

			return application.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive) ?? application.MainWindow;
		}

		/// <summary>Whether the element is visible.</summary>
		public static bool GetVisibility(this UIElement element) => element.Visibility == Visibility.Visible;

		/// <summary>Shows or collapses the element.</summary>
		public static void SetVisibility(this UIElement element, bool isVisible) => element.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;

		/// <summary>The value as <typeparamref name="T"/>; the default for an unset value or one of another type.</summary>
		public static T WpfCast<T>(this object value) => value is T t ? t : default;
	}
}
