// Stand-in for the maker's Ecng.Collections library: the set, queue and multi-dictionary that lock on one root.
namespace Ecng.Collections
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// A thread-safe collection with a lock object.
	/// </summary>
	public interface ISynchronizedCollection<T> : ICollection<T>, ISynchronizedCollection
	{
	}

	/// <summary>
	/// A thread-safe ordered set with hooks that may refuse a change.
	/// </summary>
	public class SynchronizedSet<T> : ISynchronizedCollection<T>
	{
		private readonly List<T> _items = new();

		/// <inheritdoc />
		public object SyncRoot => _items;

		/// <inheritdoc />
		public int Count { get { lock (SyncRoot) return _items.Count; } }

		/// <inheritdoc />
		public bool IsReadOnly => false;

		/// <summary>Called before an item is added; false refuses it.</summary>
		protected virtual bool OnAdding(T item) => true;

		/// <summary>Called before an item is inserted; false refuses it.</summary>
		protected virtual bool OnInserting(int index, T item) => true;

		/// <summary>Called before an item is removed; false refuses it.</summary>
		protected virtual bool OnRemoving(T item) => true;

		/// <summary>Called before the set is cleared; false refuses it.</summary>
		protected virtual bool OnClearing() => true;

		/// <summary>Adds the item unless the set holds it (<see cref="OnAdding"/> sees it either way).</summary>
		public void Add(T item)
		{
			lock (SyncRoot)
			{
				if (OnAdding(item) && !_items.Contains(item))
					_items.Add(item);
			}
		}

		/// <summary>Inserts the item at the index unless the set holds it (<see cref="OnInserting"/> sees it either way).</summary>
		public void Insert(int index, T item)
		{
			lock (SyncRoot)
			{
				if (OnInserting(index, item) && !_items.Contains(item))
					_items.Insert(index, item);
			}
		}

		/// <inheritdoc />
		public bool Remove(T item)
		{
			lock (SyncRoot)
				return _items.Contains(item) && OnRemoving(item) && _items.Remove(item);
		}

		/// <inheritdoc />
		public void Clear()
		{
			lock (SyncRoot)
			{
				if (OnClearing())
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
			T[] copy;

			lock (SyncRoot)
				copy = _items.ToArray();

			return ((IEnumerable<T>)copy).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	/// <summary>
	/// A thread-safe queue.
	/// </summary>
	public class SynchronizedQueue<T> : ISynchronizedCollection
	{
		private readonly Queue<T> _items = new();

		/// <inheritdoc />
		public object SyncRoot => _items;

		/// <summary>The number of items.</summary>
		public int Count { get { lock (SyncRoot) return _items.Count; } }

		/// <summary>Adds an item at the end.</summary>
		public void Enqueue(T item) { lock (SyncRoot) _items.Enqueue(item); }

		/// <summary>Takes the first item, or the default value when empty.</summary>
		public T TryDequeue() { lock (SyncRoot) return _items.Count == 0 ? default : _items.Dequeue(); }

		/// <summary>Removes all items.</summary>
		public void Clear() { lock (SyncRoot) _items.Clear(); }
	}
}
