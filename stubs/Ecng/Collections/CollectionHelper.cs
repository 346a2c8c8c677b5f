// Stand-in for the maker's Ecng.Collections library: the collection helpers the project calls.
namespace Ecng.Collections
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// Collection helpers.
	/// </summary>
	public static partial class CollectionHelper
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

		/// <summary>
		/// Run the action for each item.
		/// </summary>
		public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
		{
			if (action == null)
				throw new ArgumentNullException(nameof(action));

			foreach (var item in source)
				action(item);
		}

		/// <summary>
		/// The value of the key; made by <paramref name="create"/> and added when missing.
		/// </summary>
		public static TValue SafeAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, Func<TKey, TValue> create)
		{
			if (dictionary == null)
				throw new ArgumentNullException(nameof(dictionary));

			lock (dictionary is ISynchronizedCollection sync ? sync.SyncRoot : dictionary)
			{
				if (!dictionary.TryGetValue(key, out var value))
					dictionary.Add(key, value = create(key));

				return value;
			}
		}

		/// <summary>
		/// The value of the key; a new one is added when missing.
		/// </summary>
		public static TValue SafeAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
			where TValue : new()
		{
			return dictionary.SafeAdd(key, _ => new TValue());
		}

		/// <summary>
		/// The value of the key, or the default when missing.
		/// </summary>
		public static TValue TryGetValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
		{
			if (dictionary == null)
				throw new ArgumentNullException(nameof(dictionary));

			return dictionary.TryGetValue(key, out var value) ? value : default;
		}

		/// <summary>
		/// The result of the function, computed under the collection's lock.
		/// </summary>
		public static TResult SyncGet<TCollection, TResult>(this TCollection collection, Func<TCollection, TResult> func)
			where TCollection : ISynchronizedCollection
		{
			lock (collection.SyncRoot)
				return func(collection);
		}

		/// <summary>
		/// Run the action under the collection's lock.
		/// </summary>
		public static void SyncDo<TCollection>(this TCollection collection, Action<TCollection> action)
			where TCollection : ISynchronizedCollection
		{
			lock (collection.SyncRoot)
				action(collection);
		}
	}
}
