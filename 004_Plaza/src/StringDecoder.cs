/// <summary>
/// Decoder of the hidden strings. The encoded texts are not in the repository: it decodes nothing and returns the id it was given, as text.
/// </summary>
internal static class StringDecoder
{
	public static string DecodeString(int id)
	{
		return id.ToString(System.Globalization.CultureInfo.InvariantCulture);
	}
}

/// <summary>
/// Decoder of the older layer's hidden strings. The encoded texts are not in the repository: it decodes nothing and returns the id it was given, as text.
/// </summary>
internal static class ResourceStrings
{
	public static string DecodeString(int id)
	{
		return id.ToString(System.Globalization.CultureInfo.InvariantCulture);
	}
}
