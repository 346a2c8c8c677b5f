// Stand-in for the maker's Ecng.Collections library: the collections that lock on one root.
namespace Ecng.Collections
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// A collection with a lock object.
	/// </summary>
	public interface ISynchronizedCollection
	{
		/// <summary>The lock of the collection.</summary>
		object SyncRoot { get; }
	}

	/// <summary>
	/// A thread-safe collection with hooks around its changes.
	/// </summary>
	public class SynchronizedCollection<T> : ICollection<T>, ISynchronizedCollection
	{
		private readonly List<T> _items;

		/// <summary>
		/// Initializes a new instance of the <see cref="SynchronizedCollection{T}"/>.
		/// </summary>
		public SynchronizedCollection()
			: this(0)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SynchronizedCollection{T}"/> with room for the given number of items.
		/// </summary>
		public SynchronizedCollection(int capacity)
		{
			_items = new List<T>(capacity);
		}

		/// <summary>The items; lock <see cref="SyncRoot"/> to use them.</summary>
		protected List<T> InnerList => _items;

		/// <inheritdoc />
		public object SyncRoot => _items;

		/// <inheritdoc />
		public int Count { get { lock (SyncRoot) return _items.Count; } }

		/// <inheritdoc />
		public bool IsReadOnly => false;

		/// <summary>Called before an item is added.</summary>
		protected virtual void OnAdding(T item)
		{
		}

		/// <summary>Called after an item is added.</summary>
		protected virtual void OnAdded(T item)
		{
		}

		/// <summary>Called after an item is inserted at the index.</summary>
		protected virtual void OnInserted(int index, T item)
		{
		}

		/// <summary>Called before an item is removed.</summary>
		protected virtual void OnRemoving(T item)
		{
		}

		/// <summary>Called before the collection is cleared.</summary>
		protected virtual void OnClearing()
		{
		}

		/// <inheritdoc />
		public void Add(T item)
		{
			lock (SyncRoot)
			{
				OnAdding(item);
				_items.Add(item);
			}

			OnAdded(item);
		}

		/// <summary>Insert the item at the index.</summary>
		public void Insert(int index, T item)
		{
			lock (SyncRoot)
			{
				OnAdding(item);
				_items.Insert(index, item);
			}

			OnInserted(index, item);
		}

		/// <inheritdoc />
		public bool Remove(T item)
		{
			lock (SyncRoot)
			{
				if (!_items.Contains(item))
					return false;

				OnRemoving(item);
				return _items.Remove(item);
			}
		}

		/// <inheritdoc />
		public void Clear()
		{
			lock (SyncRoot)
			{
				OnClearing();
				_items.Clear();
			}
		}

		/// <inheritdoc />
		public bool Contains(T item) { lock (SyncRoot) return _items.Contains(item); }

		/// <inheritdoc />
		public void CopyTo(T[] array, int arrayIndex) { lock (SyncRoot) _items.CopyTo(array, arrayIndex); }

		/// <inheritdoc />
		public IEnumerator<T> GetEnumerator()
		{
			lock (SyncRoot)
				return ((IEnumerable<T>)_items.ToArray()).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	/// <summary>
	/// A thread-safe list.
	/// </summary>
	public class SynchronizedList<T> : SynchronizedCollection<T>, IList<T>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SynchronizedList{T}"/>.
		/// </summary>
		public SynchronizedList()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SynchronizedList{T}"/> with room for the given number of items.
		/// </summary>
		public SynchronizedList(int capacity)
			: base(capacity)
		{
		}

		/// <inheritdoc />
		public T this[int index]
		{
			get { lock (SyncRoot) return InnerList[index]; }
			set { lock (SyncRoot) InnerList[index] = value; }
		}

		/// <inheritdoc />
		public int IndexOf(T item) { lock (SyncRoot) return InnerList.IndexOf(item); }

		/// <inheritdoc />
		public void RemoveAt(int index)
		{
			lock (SyncRoot)
				Remove(InnerList[index]);
		}
	}

	/// <summary>
	/// A list whose hooks may refuse a change and that tells of its changes.
	/// </summary>
	public abstract class BaseList<T> : INotifyList<T>
	{
		private readonly List<T> _items = new();

		/// <inheritdoc />
		public event Action<T> Added;

		/// <inheritdoc />
		public event Action<T> Removed;

		/// <inheritdoc />
		public event Action<T> Removing;

		/// <inheritdoc />
		public event Action Clearing;

		/// <inheritdoc />
		public int Count => _items.Count;

		/// <inheritdoc />
		public bool IsReadOnly => false;

		/// <inheritdoc />
		public T this[int index]
		{
			get => _items[index];
			set
			{
				RemoveAt(index);
				Insert(index, value);
			}
		}

		/// <summary>Called before an item is added; false refuses it.</summary>
		protected virtual bool OnAdding(T item) => true;

		/// <summary>Called after an item is added.</summary>
		protected virtual void OnAdded(T item) => Added?.Invoke(item);

		/// <summary>Called before an item is removed; false keeps it.</summary>
		protected virtual bool OnRemoving(T item)
		{
			Removing?.Invoke(item);
			return true;
		}

		/// <summary>Called after an item is removed.</summary>
		protected virtual void OnRemoved(T item) => Removed?.Invoke(item);

		/// <summary>Called before the list is cleared; false keeps the items.</summary>
		protected virtual bool OnClearing()
		{
			Clearing?.Invoke();
			return true;
		}

		/// <inheritdoc />
		public void Add(T item) => Insert(_items.Count, item);

		/// <inheritdoc />
		public void Insert(int index, T item)
		{
			if (!OnAdding(item))
				return;

			_items.Insert(index, item);
			OnAdded(item);
		}

		/// <inheritdoc />
		public bool Remove(T item)
		{
			if (!_items.Contains(item) || !OnRemoving(item) || !_items.Remove(item))
				return false;

			OnRemoved(item);
			return true;
		}

		/// <inheritdoc />
		public void RemoveAt(int index) => Remove(_items[index]);

		/// <summary>Remove every item, each through <see cref="OnRemoving"/>, unless <see cref="OnClearing"/> refuses.</summary>
		public void Clear()
		{
			if (!OnClearing())
				return;

			foreach (var item in _items.ToArray())
				Remove(item);
		}

		/// <inheritdoc />
		public int IndexOf(T item) => _items.IndexOf(item);

		/// <inheritdoc />
		public bool Contains(T item) => _items.Contains(item);

		/// <inheritdoc />
		public void CopyTo(T[] array, int arrayIndex) => _items.CopyTo(array, arrayIndex);

		/// <inheritdoc />
		public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)_items.ToArray()).GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	/// <summary>
	/// A thread-safe dictionary.
	/// </summary>
	public class SynchronizedDictionary<TKey, TValue> : IDictionary<TKey, TValue>, ISynchronizedCollection
	{
		private readonly Dictionary<TKey, TValue> _items = new();

		/// <inheritdoc />
		public object SyncRoot => _items;

		/// <inheritdoc />
		public TValue this[TKey key]
		{
			get { lock (SyncRoot) return _items[key]; }
			set { lock (SyncRoot) _items[key] = value; }
		}

		/// <inheritdoc />
		public ICollection<TKey> Keys { get { lock (SyncRoot) return _items.Keys.ToArray(); } }

		/// <inheritdoc />
		public ICollection<TValue> Values { get { lock (SyncRoot) return _items.Values.ToArray(); } }

		/// <inheritdoc />
		public int Count { get { lock (SyncRoot) return _items.Count; } }

		/// <inheritdoc />
		public bool IsReadOnly => false;

		/// <inheritdoc />
		public void Add(TKey key, TValue value) { lock (SyncRoot) _items.Add(key, value); }

		/// <inheritdoc />
		public void Add(KeyValuePair<TKey, TValue> item) => Add(item.Key, item.Value);

		/// <inheritdoc />
		public bool Remove(TKey key) { lock (SyncRoot) return _items.Remove(key); }

		/// <inheritdoc />
		public bool Remove(KeyValuePair<TKey, TValue> item) { lock (SyncRoot) return ((ICollection<KeyValuePair<TKey, TValue>>)_items).Remove(item); }

		/// <inheritdoc />
		public bool TryGetValue(TKey key, out TValue value) { lock (SyncRoot) return _items.TryGetValue(key, out value); }

		/// <inheritdoc />
		public bool ContainsKey(TKey key) { lock (SyncRoot) return _items.ContainsKey(key); }

		/// <inheritdoc />
		public bool Contains(KeyValuePair<TKey, TValue> item) { lock (SyncRoot) return ((ICollection<KeyValuePair<TKey, TValue>>)_items).Contains(item); }

		/// <inheritdoc />
		public void Clear() { lock (SyncRoot) _items.Clear(); }

		/// <inheritdoc />
		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) { lock (SyncRoot) ((ICollection<KeyValuePair<TKey, TValue>>)_items).CopyTo(array, arrayIndex); }

		/// <inheritdoc />
		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			lock (SyncRoot)
				return ((IEnumerable<KeyValuePair<TKey, TValue>>)_items.ToArray()).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	/// <summary>
	/// A thread-safe dictionary with a cached copy of its values.
	/// </summary>
	public class CachedSynchronizedDictionary<TKey, TValue> : SynchronizedDictionary<TKey, TValue>
	{
		/// <summary>A copy of the values.</summary>
		public TValue[] CachedValues { get { lock (SyncRoot) return Values.ToArray(); } }
	}

	/// <summary>
	/// A thread-safe one-to-one map that is searched both ways.
	/// </summary>
	public class SynchronizedPairSet<TKey, TValue> : SynchronizedDictionary<TKey, TValue>
		where TValue : class
	{
		/// <summary>The value of the key, or null.</summary>
		public TValue TryGetValue(TKey key) { lock (SyncRoot) return TryGetValue(key, out var value) ? value : null; }

		/// <summary>Whether a key maps to the value.</summary>
		public bool ContainsValue(TValue value)
		{
			lock (SyncRoot)
				return this.Any(pair => Equals(pair.Value, value));
		}

		/// <summary>Remove the pair of the value; false when absent.</summary>
		public bool RemoveByValue(TValue value)
		{
			lock (SyncRoot)
			{
				foreach (var pair in this)
				{
					if (Equals(pair.Value, value))
						return Remove(pair.Key);
				}

				return false;
			}
		}
	}
}
