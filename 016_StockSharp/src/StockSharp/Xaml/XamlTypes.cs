namespace StockSharp.Xaml
{
	using System;
	using System.Net;
	using System.Windows;
	using System.Windows.Markup;
	using System.Windows.Media;

	using DevExpress.Utils.Svg;
	using DevExpress.Xpf.Core.Native;
	using DevExpress.Xpf.Editors;

	using Ecng.Common;

	using StockSharp.BusinessEntities;

	/// <summary>
	/// A feature built for a processor platform.
	/// </summary>
	public class TargetPlatformFeature
	{
		/// <summary>The platform.</summary>
		public Platforms Platform { get; set; }
	}

	/// <summary>
	/// A settings panel of a connector.
	/// </summary>
	public interface ITraderSettingsPanel
	{
		/// <summary>Whether the settings entered are valid.</summary>
		bool IsValid { get; }

		/// <summary>Writes the settings into the connector.</summary>
		void Save(ITrader trader);

		/// <summary>Reads the settings from the connector.</summary>
		void Load(ITrader trader);
	}

	/// <summary>
	/// A view of subscriptions.
	/// </summary>
	public interface ISubscriptionsView
	{
	}

	/// <summary>
	/// A connected client's session.
	/// </summary>
	public class SessionInfo
	{
		/// <summary>The id.</summary>
		public string Id { get; set; }

		/// <summary>Whether the client is connected.</summary>
		public bool IsConnected { get; set; }

		/// <summary>When the session began.</summary>
		public DateTime CreationTime { get; set; }

		/// <summary>When the session last changed.</summary>
		public DateTime UpdatedTime { get; set; }

		/// <summary>The client's address.</summary>
		public EndPoint Address { get; set; }

		/// <inheritdoc />
		public override string ToString() => Id;
	}

	/// <summary>
	/// An icon of the application's resources, drawn as an SVG image.
	/// </summary>
	public class ThemedIconsExtension : MarkupExtension
	{
		/// <summary>An extension with no key yet.</summary>
		public ThemedIconsExtension()
		{
		}

		/// <summary>An extension of the icon.</summary>
		public ThemedIconsExtension(string key)
		{
			Key = key;
		}

		/// <summary>The resource key of the icon.</summary>
		public string Key { get; set; }

		/// <summary>The SVG image of the icon the URI names (its last segment is the key); null when there is none.</summary>
		protected virtual SvgImage CreateSvgImage(Uri uri)
			=> SvgImageHelper.GetSvgImage(uri.OriginalString.Split('/')[^1].GetImage() as DrawingImage);

		/// <inheritdoc />
		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			var svg = Key.IsEmpty() ? null : CreateSvgImage(new Uri(Key, UriKind.Relative));
			return svg == null ? null : WpfSvgRenderer.CreateImageSource(svg);
		}
	}

	/// <summary>
	/// Icon and editor helpers.
	/// </summary>
	public static class IconsHelper
	{
		/// <summary>The icon of the application's resources under the key, or null.</summary>
		public static ImageSource GetImage(this string iconKey) => Application.Current?.TryFindResource(iconKey) as ImageSource;

		/// <summary>Adds a button that sets the editor's value to the empty one.</summary>
		public static void AddClearButton(this ButtonEdit edit, object emptyValue)
		{
			if (edit == null)
				throw new ArgumentNullException(nameof(edit));

			var button = new ButtonInfo { Content = "×" };
			button.Click += (s, e) => edit.EditValue = emptyValue;
			edit.Buttons.Add(button);
		}
	}
}
