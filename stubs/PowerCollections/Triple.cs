// Stand-in for Wintellect's PowerCollections library: the value triple the project uses as a key.
namespace Wintellect.PowerCollections
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Three values compared and hashed together.
	/// </summary>
	public struct Triple<TFirst, TSecond, TThird> : IEquatable<Triple<TFirst, TSecond, TThird>>
	{
		/// <summary>The first value.</summary>
		public TFirst First;

		/// <summary>The second value.</summary>
		public TSecond Second;

		/// <summary>The third value.</summary>
		public TThird Third;

		/// <summary>
		/// Initializes a new instance of the <see cref="Triple{TFirst,TSecond,TThird}"/>.
		/// </summary>
		public Triple(TFirst first, TSecond second, TThird third)
		{
			First = first;
			Second = second;
			Third = third;
		}

		/// <inheritdoc />
		public bool Equals(Triple<TFirst, TSecond, TThird> other)
		{
			return EqualityComparer<TFirst>.Default.Equals(First, other.First)
				&& EqualityComparer<TSecond>.Default.Equals(Second, other.Second)
				&& EqualityComparer<TThird>.Default.Equals(Third, other.Third);
		}

		/// <inheritdoc />
		public override bool Equals(object obj) => obj is Triple<TFirst, TSecond, TThird> other && Equals(other);

		/// <inheritdoc />
		public override int GetHashCode() => HashCode.Combine(First, Second, Third);

		/// <inheritdoc />
		public override string ToString() => $"({First}, {Second}, {Third})";
	}
}
