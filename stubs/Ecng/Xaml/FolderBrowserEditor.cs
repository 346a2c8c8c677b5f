// Stand-in for the maker's Ecng.Xaml library: the folder editor type named in property-grid attributes.
namespace Ecng.Xaml
{
	/// <summary>
	/// The property-grid editor of a folder path (a name only: WPF does not run here).
	/// </summary>
	public class FolderBrowserEditor
	{
	}
}
