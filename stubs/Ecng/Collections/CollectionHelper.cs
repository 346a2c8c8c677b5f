// Stand-in for the maker's Ecng.Collections library: the collection helpers the project calls.
namespace Ecng.Collections
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// Collection helpers.
	/// </summary>
	public static class CollectionHelper
	{
		/// <summary>
		/// Whether the sequence has no items.
		/// </summary>
		public static bool IsEmpty<T>(this IEnumerable<T> source)
		{
			if (source == null)
				throw new ArgumentNullException(nameof(source));

			return !source.Any();
		}

		/// <summary>
		/// Add the items to the collection.
		/// </summary>
		public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
		{
			if (collection == null)
				throw new ArgumentNullException(nameof(collection));

			foreach (var item in items.ToArray())
				collection.Add(item);
		}
	}
}
