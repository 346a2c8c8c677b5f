// Stand-in for the maker's Ecng.Configuration library: the process-wide container.
namespace Ecng.Configuration
{
	using Microsoft.Practices.Unity;

	/// <summary>
	/// The process-wide configuration.
	/// </summary>
	public static class ConfigManager
	{
		/// <summary>The process-wide container of services.</summary>
		public static IUnityContainer UnityContainer { get; } = new UnityContainer();
	}
}
