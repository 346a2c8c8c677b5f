// Stand-in for the maker's Ecng.Common library: the reflection helpers the project calls.
namespace Ecng.Common
{
	using System;
	using System.IO;
	using System.Reflection;

	/// <summary>
	/// Reflection helpers.
	/// </summary>
	public static class ReflectionHelper
	{
		/// <summary>
		/// The attribute of the type, or null.
		/// </summary>
		public static T GetAttribute<T>(this Type type)
			where T : Attribute
		{
			if (type == null)
				throw new ArgumentNullException(nameof(type));

			return type.GetCustomAttribute<T>();
		}

		/// <summary>
		/// The build time of the assembly (its file's last write time).
		/// </summary>
		public static DateTime GetTimestamp(this Assembly assembly)
		{
			if (assembly == null)
				throw new ArgumentNullException(nameof(assembly));

			return File.GetLastWriteTime(assembly.Location);
		}
	}
}
