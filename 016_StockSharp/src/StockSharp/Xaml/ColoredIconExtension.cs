namespace StockSharp.Xaml
{
	using System;
	using System.Windows.Media;
	using System.Collections.Generic;
	using System.Diagnostics;

	using DevExpress.Utils.Svg;

	/// <summary>
	/// The icon selector with the ability to specify the color.
	/// </summary>
	public class ColoredIconExtension : ThemedIconsExtension
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ColoredIconExtension"/>.
		/// </summary>
		public ColoredIconExtension()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ColoredIconExtension"/>.
		/// </summary>
		/// <param name="key">Resource key.</param>
		public ColoredIconExtension(string key)
			: base(key)
		{
		}

		/// <summary>
		/// Shared by every instance and never cleared, so each distinct colour and source pair is
		/// kept for the process lifetime; a Dictionary gives no locking.
		/// </summary>
		private static readonly Dictionary<Tuple<Color, Uri>, SvgImage> _imageCache = new Dictionary<Tuple<Color, Uri>, SvgImage>();

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Color _color;

		/// <summary>
		/// The icon color.
		/// </summary>
		public Color Color
		{
			get => _color;
			set => _color = value;
		}

		/// <summary>
		/// To create an instance <see cref="SvgImage"/>.
		/// </summary>
		/// <param name="uri"><see cref="Uri"/></param>
		/// <returns><see cref="SvgImage"/></returns>
		protected override SvgImage CreateSvgImage(Uri uri)
		{
			// The key pairs colour and source, so one source in two colours yields two cache
			// entries.
			var key = Tuple.Create(Color, uri);

			if (_imageCache.TryGetValue(key, out var image))
				return image;

			// The base image is built and recoloured only on a cache miss; Color is passed for
			// both colour arguments of WithColors.
			image = SvgImageExtensions.WithColors(base.CreateSvgImage(uri), Color, Color);
			_imageCache[key] = image;
			return image;
		}
	}
}
