// Stand-in for Wintellect's PowerCollections library: the value pair the project uses as a key.
namespace Wintellect.PowerCollections
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Two values compared and hashed together.
	/// </summary>
	public struct Pair<TFirst, TSecond> : IEquatable<Pair<TFirst, TSecond>>
	{
		/// <summary>The first value.</summary>
		public TFirst First;

		/// <summary>The second value.</summary>
		public TSecond Second;

		/// <summary>
		/// Initializes a new instance of the <see cref="Pair{TFirst,TSecond}"/>.
		/// </summary>
		public Pair(TFirst first, TSecond second)
		{
			First = first;
			Second = second;
		}

		/// <inheritdoc />
		public bool Equals(Pair<TFirst, TSecond> other)
		{
			return EqualityComparer<TFirst>.Default.Equals(First, other.First)
				&& EqualityComparer<TSecond>.Default.Equals(Second, other.Second);
		}

		/// <inheritdoc />
		public override bool Equals(object obj) => obj is Pair<TFirst, TSecond> other && Equals(other);

		/// <inheritdoc />
		public override int GetHashCode() => HashCode.Combine(First, Second);

		/// <inheritdoc />
		public override string ToString() => $"({First}, {Second})";
	}
}
