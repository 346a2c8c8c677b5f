/// <summary>
/// Lookup of the hidden strings. The encoded texts are not in the repository: it decodes nothing and returns the id it was given, as text.
/// </summary>
internal static class ResourceStrings
{
	public static string Lookup(int id)
	{
		return id.ToString(System.Globalization.CultureInfo.InvariantCulture);
	}
}
