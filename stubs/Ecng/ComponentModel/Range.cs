// Stand-in for the maker's Ecng.ComponentModel library: a range of values.
namespace Ecng.ComponentModel
{
	/// <summary>
	/// A range from <see cref="Min"/> to <see cref="Max"/>.
	/// </summary>
	public class Range<T>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Range{T}"/>.
		/// </summary>
		public Range(T min, T max)
		{
			Min = min;
			Max = max;
		}

		/// <summary>The lower bound.</summary>
		public T Min { get; }

		/// <summary>The upper bound.</summary>
		public T Max { get; }

		/// <inheritdoc />
		public override string ToString() => $"{Min}-{Max}";
	}
}
