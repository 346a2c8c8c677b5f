// Stand-in for the maker's Ecng.Localization library: language names.
namespace Ecng.Localization
{
	/// <summary>
	/// Languages.
	/// </summary>
	public enum Languages
	{
		/// <summary>English.</summary>
		English,

		/// <summary>Russian.</summary>
		Russian,
	}
}
