// Stand-in for the maker's Ecng.ComponentModel library: membership test of a range.
namespace Ecng.ComponentModel
{
	using System.Collections.Generic;

	/// <summary>
	/// Range helpers.
	/// </summary>
	public static class RangeHelper
	{
		/// <summary>Tells whether the value lies in the range, both ends included.</summary>
		public static bool Contains<T>(this Range<T> range, T value)
		{
			var comparer = Comparer<T>.Default;
			return comparer.Compare(range.Min, value) <= 0 && comparer.Compare(value, range.Max) <= 0;
		}
	}
}
