// Stand-in for the maker's Ecng.Serialization library: the mark of a member left out of serialization.
namespace Ecng.Serialization
{
	using System;

	/// <summary>Leaves the member out of the serialized form.</summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class IgnoreAttribute : Attribute
	{
	}
}
