// Stand-in for the Xceed WPF toolkit's PropertyOrderAttribute (Xceed.Wpf.Toolkit.PropertyGrid.Attributes).
namespace Xceed.Wpf.Toolkit.PropertyGrid.Attributes
{
	using System;

	/// <summary>The order of a property in a property grid.</summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class PropertyOrderAttribute : Attribute
	{
		/// <summary>Initializes a new instance of the <see cref="PropertyOrderAttribute"/>.</summary>
		public PropertyOrderAttribute(int order)
		{
			Order = order;
		}

		/// <summary>The order.</summary>
		public int Order { get; }
	}
}
