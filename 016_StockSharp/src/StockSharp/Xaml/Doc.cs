namespace StockSharp.Xaml
{
	using System;
	using System.Linq;
	using System.Windows;

	using DevExpress.Xpf.Core;

	using App.Presentation;

	using StockSharp.Localization;

	/// <summary>
	/// Help for windows and pages.
	/// </summary>
	public static class Doc 
	{
		/// <summary>
		/// The dependency property registered to store the url of hyperlink.
		/// </summary>
		public static readonly DependencyProperty UrlProperty =
			DependencyProperty.RegisterAttached("Url", typeof(string), typeof(Doc), new PropertyMetadata(null, OnUrlChanged));

		private static void OnUrlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Elements that do not host header items keep the url but show nothing.
			var element = d as IHeaderItemsControlHost;

			if (element == null)
				return;

			// Only one help header item is added per host, however many times the url changes.
			if (element.HeaderItems.Any(i => i is HeaderItemView))
				return;

			// The header item takes the host as its DataContext, so it reads the url from the host
			// rather than from the new value.
			element.HeaderItems.Add(new HeaderItemView { DataContext = element });
		}

		/// <summary>
		/// Update url.
		/// </summary>
		/// <param name="element">Object.</param>
		/// <param name="value">Url.</param>
		public static void SetUrl(UIElement element, string value)
		{
			element.SetValue(UrlProperty, value);
		}

		/// <summary>
		/// Get url which is set via <see cref="SetUrl"/>
		/// </summary>
		/// <param name="element">Object.</param>
		/// <returns>Url.</returns>
		public static string GetUrl(UIElement element)
		{
			return (string)element.GetValue(UrlProperty);
		}
	}
}
