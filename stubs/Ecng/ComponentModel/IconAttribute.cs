// Stand-in for the maker's Ecng.ComponentModel library: the icon attribute.
namespace Ecng.ComponentModel
{
	using System;

	/// <summary>
	/// The icon of a type.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class IconAttribute : Attribute
	{
		/// <summary>Initializes a new instance of the <see cref="IconAttribute"/>.</summary>
		public IconAttribute(string icon, bool isFullPath = false)
		{
			Icon = icon;
			IsFullPath = isFullPath;
		}

		/// <summary>The icon path.</summary>
		public string Icon { get; }

		/// <summary>Whether the path is full.</summary>
		public bool IsFullPath { get; }
	}
}
