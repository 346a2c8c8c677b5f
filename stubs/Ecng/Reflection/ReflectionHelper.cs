// Stand-in for the maker's Ecng.Reflection library: making objects of a type.
namespace Ecng.Reflection
{
	using System;

	/// <summary>
	/// Reflection helpers.
	/// </summary>
	public static class ReflectionHelper
	{
		/// <summary>A new object of the type, made with its parameterless constructor.</summary>
		public static object CreateInstance(this Type type) => Activator.CreateInstance(type ?? throw new ArgumentNullException(nameof(type)));
	}
}
