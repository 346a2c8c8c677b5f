// Stand-in for DevExpress.Xpf.Core: the themed window, the button and header items.
namespace DevExpress.Xpf.Core
{
	using System.Collections.ObjectModel;
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>A window (the themed look is not reproduced).</summary>
	public class ThemedWindow : Window
	{
	}

	/// <summary>A push button.</summary>
	public class SimpleButton : Button
	{
	}

	/// <summary>An item shown in a window's header.</summary>
	public class HeaderItemControl : ContentControl
	{
	}

	/// <summary>A host of header items.</summary>
	public interface IHeaderItemsControlHost
	{
		/// <summary>The header items.</summary>
		ObservableCollection<object> HeaderItems { get; }
	}
}

namespace DevExpress.Xpf.Core.Native
{
	using System.Windows.Media;

	using DevExpress.Utils.Svg;

	/// <summary>Turns drawings into SVG images.</summary>
	public static class SvgImageHelper
	{
		/// <summary>Wraps the drawing of the image.</summary>
		public static SvgImage GetSvgImage(DrawingImage image) => image == null ? null : new SvgImage(image.Drawing);
	}

	/// <summary>Renders SVG images for WPF.</summary>
	public static class WpfSvgRenderer
	{
		/// <summary>An image source showing the SVG image.</summary>
		public static ImageSource CreateImageSource(SvgImage image) => new DrawingImage(image.Render());
	}
}
