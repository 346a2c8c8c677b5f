// Stand-in for the maker's Ecng.Xaml library: running actions on a window's UI thread, visibility.
namespace Ecng.Xaml
{
	using System;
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

		/// <summary>Shows or collapses the element.</summary>
		public static void SetVisibility(this UIElement element, bool isVisible) => element.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
	}
}
