// Stand-in for the maker's Ecng.Localization library: no translations are held, so a text translates to itself.
namespace Ecng.Localization
{
	/// <summary>
	/// Translation of texts.
	/// </summary>
	public static class LocalizationHelper
	{
		/// <summary>The text in the current language (no translations are held: the text itself).</summary>
		public static string Translate(this string text) => text;
	}
}
