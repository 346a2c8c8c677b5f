/*
 * Recolors a DevExpress SVG image by cloning it with a callback that runs per element. The
 * callback sets fill and/or stroke to the given colors, in both the element's styles and the
 * supplied hashtable; a null color leaves that property untouched.
 */
using System;
using System.Windows.Media;
using System.Collections;

using DevExpress.Utils.Svg;

using MoreLinq;

static class SvgImageExtensions
{
	/// <summary>
	/// Formats as #AARRGGBB in uppercase hex; opaque red gives #FFFF0000.
	/// </summary>
	private static string ToHex(this Color color) => $"#{color.A:X2}{color.R:X2}{color.G:X2}{color.B:X2}";

	public static SvgImage WithColors(this SvgImage image, Color? color, Color? border)
	{
		void Process(SvgElement elem, Hashtable ht)
		{
			if (elem.Styles?.Count > 0)
				elem.Styles.ForEach(style =>
				{
					if (color != null)
						style.SetValue("fill", color.Value.ToHex());
					if (border != null)
						style.SetValue("stroke", border.Value.ToHex());
				});

			if (color != null)
				ht["fill"] = color.Value.ToHex();
			if (border != null)
				ht["stroke"] = border.Value.ToHex();
		}
		
		if (image == null)
			throw new ArgumentNullException(nameof(image));

		return (SvgImage)image.Clone(Process);
	}
}
