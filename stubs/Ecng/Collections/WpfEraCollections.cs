// Stand-in for the maker's Ecng.Collections library: the collection helpers, set and observable dictionary the WPF controls call.
namespace Ecng.Collections
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.Linq;

	public static partial class CollectionHelper
	{
		/// <summary>Removes the items.</summary>
		public static void RemoveRange<T>(this ICollection<T> collection, IEnumerable<T> items)
		{
			foreach (var item in items.ToArray())
				collection.Remove(item);
		}

		/// <summary>Adds the item unless it is there; true when added.</summary>
		public static bool TryAdd<T>(this ICollection<T> collection, T item)
		{
			if (collection.Contains(item))
				return false;

			collection.Add(item);
			return true;
		}

		/// <summary>The items as a set.</summary>
		public static ISet<T> ToSet<T>(this IEnumerable<T> source) => new HashSet<T>(source);

		/// <summary>The first item, or null when there is none.</summary>
		public static T? FirstOr<T>(this IEnumerable<T> source)
			where T : struct
		{
			foreach (var item in source)
				return item;

			return null;
		}

		/// <summary>The items, largest first.</summary>
		public static IOrderedEnumerable<T> OrderByDescending<T>(this IEnumerable<T> source) => source.OrderByDescending(v => v);
	}

	/// <summary>
	/// A set whose lock and snapshot are shared.
	/// </summary>
	public class CachedSynchronizedSet<T> : ICollection<T>
	{
		private readonly HashSet<T> _items = new();
		private T[] _cache;

		/// <summary>A snapshot of the items.</summary>
		public T[] Cache
		{
			get { lock (_items) return _cache ??= _items.ToArray(); }
		}

		/// <inheritdoc />
		public int Count { get { lock (_items) return _items.Count; } }

		/// <inheritdoc />
		public bool IsReadOnly => false;

		/// <inheritdoc />
		public void Add(T item)
		{
			lock (_items)
			{
				_items.Add(item);
				_cache = null;
			}
		}

		/// <inheritdoc />
		public bool Remove(T item)
		{
			lock (_items)
			{
				_cache = null;
				return _items.Remove(item);
			}
		}

		/// <inheritdoc />
		public void Clear()
		{
			lock (_items)
			{
				_items.Clear();
				_cache = null;
			}
		}

		/// <inheritdoc />
		public bool Contains(T item) { lock (_items) return _items.Contains(item); }

		/// <inheritdoc />
		public void CopyTo(T[] array, int arrayIndex) => Cache.CopyTo(array, arrayIndex);

		/// <inheritdoc />
		public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)Cache).GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	/// <summary>
	/// A dictionary that tells of its changes.
	/// </summary>
	public class ObservableDictionary<TKey, TValue> : IDictionary<TKey, TValue>, INotifyCollectionChanged
	{
		private readonly Dictionary<TKey, TValue> _items = new();

		/// <inheritdoc />
		public event NotifyCollectionChangedEventHandler CollectionChanged;

		private void Raise(NotifyCollectionChangedAction action, KeyValuePair<TKey, TValue> pair)
			=> CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(action, pair));

		/// <inheritdoc />
		public TValue this[TKey key]
		{
			get => _items[key];
			set
			{
				if (_items.TryGetValue(key, out var old))
				{
					_items[key] = value;
					CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, new KeyValuePair<TKey, TValue>(key, value), new KeyValuePair<TKey, TValue>(key, old)));
				}
				else
					Add(key, value);
			}
		}

		/// <inheritdoc />
		public ICollection<TKey> Keys => _items.Keys;

		/// <inheritdoc />
		public ICollection<TValue> Values => _items.Values;

		/// <inheritdoc />
		public int Count => _items.Count;

		/// <inheritdoc />
		public bool IsReadOnly => false;

		/// <inheritdoc />
		public void Add(TKey key, TValue value)
		{
			_items.Add(key, value);
			Raise(NotifyCollectionChangedAction.Add, new KeyValuePair<TKey, TValue>(key, value));
		}

		/// <inheritdoc />
		public void Add(KeyValuePair<TKey, TValue> item) => Add(item.Key, item.Value);

		/// <inheritdoc />
		public bool Remove(TKey key)
		{
			if (!_items.Remove(key, out var value))
				return false;

			Raise(NotifyCollectionChangedAction.Remove, new KeyValuePair<TKey, TValue>(key, value));
			return true;
		}

		/// <inheritdoc />
		public bool Remove(KeyValuePair<TKey, TValue> item) => Contains(item) && Remove(item.Key);

		/// <inheritdoc />
		public void Clear()
		{
			_items.Clear();
			CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}

		/// <inheritdoc />
		public bool ContainsKey(TKey key) => _items.ContainsKey(key);

		/// <inheritdoc />
		public bool Contains(KeyValuePair<TKey, TValue> item) => ((ICollection<KeyValuePair<TKey, TValue>>)_items).Contains(item);

		/// <inheritdoc />
		public bool TryGetValue(TKey key, out TValue value) => _items.TryGetValue(key, out value);

		/// <inheritdoc />
		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) => ((ICollection<KeyValuePair<TKey, TValue>>)_items).CopyTo(array, arrayIndex);

		/// <inheritdoc />
		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => _items.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
