/*
 * Builds recolored copies of named icons and caches them per icon key and color pair, so repeated
 * bindings reuse one image. In a multi-binding, the bound values supply the fill brush and an
 * optional stroke brush, and the converter parameter supplies the icon key. SVG-backed icons are
 * recolored through their SVG data; other drawings are cloned and get their brush and pen
 * replaced.
 */
namespace StockSharp.Xaml.Converters
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Data;
	using System.Windows.Media;

	using DevExpress.Utils.Svg;

	using Ecng.Collections;
	using Ecng.Xaml;

	using DevExpress.Xpf.Core;
	using DevExpress.Xpf.Core.Native;
	using DevExpress.Utils.Extensions;

	/// <summary>
	/// Convert icon key to <see cref="ImageSource"/>.
	/// </summary>
	public class ColoredIconConverter : IMultiValueConverter
	{
		/// <summary>
		/// Both caches are static and shared by every converter instance, and no entries are ever
		/// removed.
		/// </summary>
		private static readonly Dictionary<string, DrawingImage> _images = new Dictionary<string, DrawingImage>();
		private static readonly Dictionary<string, System.Windows.Media.Pen> _pens = new Dictionary<string, System.Windows.Media.Pen>();

		/// <summary>
		/// To create icon with reqiured color.
		/// </summary>
		/// <param name="iconKey">Icon key.</param>
		/// <param name="fill">Fill brush.</param>
		/// <param name="stroke">Stroke brush.</param>
		/// <returns></returns>
		public static ImageSource GetImage(string iconKey, SolidColorBrush fill, SolidColorBrush stroke = null)
		{
			if (fill == null || iconKey == null)
				return null;

			// Without a stroke brush the fill is reused, so the icon is drawn in a single color.
			if (stroke == null)
				stroke = fill;

			// The cache key joins the icon key with the text of both brushes, so each icon gets
			// one entry per fill and stroke pair.
			var key = iconKey + fill?.ToString() + stroke;

			if (_images.TryGetValue(key, out var image))
				return image;

			image = (DrawingImage)iconKey.GetImage();

			if (image == null)
			{
				// A missing icon is cached as null, so later calls return null without looking it
				// up again.
				_images[key] = null;
				return null;
			}

			var svg = SvgImageHelper.GetSvgImage(image);

			if (svg != null)
			{
				svg = SvgImageExtensions.WithColors(svg, stroke.Color, fill.Color);

				image = (DrawingImage)WpfSvgRenderer.CreateImageSource(svg);
			}
			else
			{
				// The shared source image is cloned so that replacing its brush and pen does not
				// alter it.
				image = image.Clone();
				image.UpdateBrush(fill);
				// Pens have width 1 and are cached by stroke color text.
				image.UpdatePen(_pens.SafeAdd(stroke.ToString(), _ => new System.Windows.Media.Pen(stroke, 1)));
			}

			_images[key] = image;

			return image;
		}

		object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		object IMultiValueConverter.Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var fill = (SolidColorBrush)value[0];
			// With a single bound value the stroke is null, and GetImage then uses the fill for
			// both.
			var stroke = value.Length > 1 ? (SolidColorBrush)value[1] : null;
			return GetImage((string)parameter, fill, stroke);
		}
	}
}
