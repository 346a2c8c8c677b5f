// Stand-in for the maker's Ecng.Reflection library: the namespace is imported, none of its members is called.
namespace Ecng.Reflection
{
	/// <summary>
	/// Reflection helpers.
	/// </summary>
	public static class ReflectionNamespace
	{
	}
}
