// Stand-in for the maker's Ecng.Collections library: the endless and change-tolerant enumerables and the dictionary helpers the older library calls.
namespace Ecng.Collections
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// Laps its source endlessly, reading it again on every lap.
	/// </summary>
	public class CircularBuffer<T> : IEnumerable<T>
	{
		private readonly IEnumerable<T> _source;

		public CircularBuffer(IEnumerable<T> source)
		{
			_source = source ?? throw new ArgumentNullException(nameof(source));
		}

		public IEnumerator<T> GetEnumerator()
		{
			while (true)
			{
				var any = false;

				foreach (var item in _source)
				{
					any = true;
					yield return item;
				}

				if (!any)
					yield return default;
			}
		}

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	/// <summary>
	/// Enumerates a snapshot of its source, so the source may change meanwhile.
	/// </summary>
	public class ModifiedEnumerable<T> : IEnumerable<T>
	{
		private readonly IEnumerable<T> _source;

		public ModifiedEnumerable(IEnumerable<T> source)
		{
			_source = source ?? throw new ArgumentNullException(nameof(source));
		}

		public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)_source.ToArray()).GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	/// <summary>
	/// Dictionary and list helpers of the older library.
	/// </summary>
	public static partial class CollectionHelper
	{
		/// <summary>The value of the key, or null.</summary>
		public static TValue? TryGetValue2<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
			where TValue : struct
		{
			return dictionary.TryGetValue(key, out var value) ? value : null;
		}

		/// <summary>Removes the items that match; returns them.</summary>
		public static IEnumerable<T> RemoveWhere<T>(this ICollection<T> collection, Func<T, bool> filter)
		{
			var removed = collection.Where(filter).ToArray();

			foreach (var item in removed)
				collection.Remove(item);

			return removed;
		}
	}
}
