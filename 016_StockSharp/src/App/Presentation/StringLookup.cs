namespace App.Presentation
{
	using System.Globalization;

	/// <summary>
	/// Stand-in for the missing decoder of the hidden strings: it decodes nothing and gives the id back as text.
	/// </summary>
	static class StringLookup
	{
		/// <summary>The id as text (invariant culture).</summary>
		public static string qc(int id) => id.ToString(CultureInfo.InvariantCulture);
	}
}
