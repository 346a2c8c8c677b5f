// Stand-in for the maker's Ecng.Collections library: the set, multi-dictionary and base collection the older library calls.
namespace Ecng.Collections
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// Keys each holding a collection of values, locking on one root.
	/// </summary>
	public class SynchronizedMultiDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, ICollection<TValue>>>, ISynchronizedCollection
	{
		private readonly Dictionary<TKey, ICollection<TValue>> _items = new Dictionary<TKey, ICollection<TValue>>();

		public object SyncRoot => _items;

		/// <summary>The number of keys.</summary>
		public int Count { get { lock (SyncRoot) return _items.Count; } }

		/// <summary>The values of a key; empty for an absent key.</summary>
		public ICollection<TValue> this[TKey key]
		{
			get { lock (SyncRoot) return _items.TryGetValue(key, out var values) ? values : new List<TValue>(); }
		}

		public void Add(TKey key, TValue value)
		{
			lock (SyncRoot)
			{
				if (!_items.TryGetValue(key, out var values))
					_items.Add(key, values = new List<TValue>());

				values.Add(value);
			}
		}

		public bool Remove(TKey key, TValue value)
		{
			lock (SyncRoot)
			{
				if (!_items.TryGetValue(key, out var values) || !values.Remove(value))
					return false;

				if (values.Count == 0)
					_items.Remove(key);

				return true;
			}
		}

		public bool Remove(TKey key) { lock (SyncRoot) return _items.Remove(key); }

		public bool Contains(TKey key, TValue value) { lock (SyncRoot) return _items.TryGetValue(key, out var values) && values.Contains(value); }

		public bool ContainsKey(TKey key) { lock (SyncRoot) return _items.ContainsKey(key); }

		/// <summary>The values of a key; null for an absent key.</summary>
		public ICollection<TValue> TryGetValue(TKey key) { lock (SyncRoot) return _items.TryGetValue(key, out var values) ? values : null; }

		public void Clear() { lock (SyncRoot) _items.Clear(); }

		public IEnumerator<KeyValuePair<TKey, ICollection<TValue>>> GetEnumerator()
		{
			lock (SyncRoot)
				return ((IEnumerable<KeyValuePair<TKey, ICollection<TValue>>>)_items.ToArray()).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	/// <summary>
	/// A collection that lets its subclass see adds and removes; clearing removes item by item.
	/// </summary>
	public abstract class BaseCollection<T> : ICollection<T>
	{
		private readonly List<T> _items = new List<T>();

		public int Count => _items.Count;

		public bool IsReadOnly => false;

		protected virtual void OnAdding(T item)
		{
		}

		protected virtual void OnRemoving(T item)
		{
		}

		public void Add(T item)
		{
			OnAdding(item);
			_items.Add(item);
		}

		public bool Remove(T item)
		{
			if (!_items.Contains(item))
				return false;

			OnRemoving(item);
			return _items.Remove(item);
		}

		public void Clear()
		{
			foreach (var item in _items.ToArray())
				Remove(item);
		}

		public bool Contains(T item) => _items.Contains(item);

		public void CopyTo(T[] array, int arrayIndex) => _items.CopyTo(array, arrayIndex);

		public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)_items.ToArray()).GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
