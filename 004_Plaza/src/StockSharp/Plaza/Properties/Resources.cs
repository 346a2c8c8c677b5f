namespace StockSharp.Plaza.Properties
{
	/// <summary>
	/// Texts of the assembly's resources. The resource is not in the repository: each text is the
	/// name of its entry (as the hidden-string decoders return their id).
	/// </summary>
	internal static class Resources
	{
		internal static string UnavailableTimeInForce => nameof(UnavailableTimeInForce);
	}
}
