// Stand-in for the maker's Ecng.Collections library: a list that tells of its changes.
namespace Ecng.Collections
{
	using System;
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// A collection that raises events when items are added or removed.
	/// </summary>
	public interface INotifyList<T> : IList<T>
	{
		/// <summary>Raised after an item is added.</summary>
		event Action<T> Added;

		/// <summary>Raised after an item is removed.</summary>
		event Action<T> Removed;

		/// <summary>Raised before an item is removed.</summary>
		event Action<T> Removing;

		/// <summary>Raised before the list is cleared.</summary>
		event Action Clearing;
	}

	/// <summary>
	/// A thread-safe list that raises events when items are added or removed.
	/// </summary>
	public class NotifyList<T> : INotifyList<T>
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

		/// <summary>The lock of the list.</summary>
		public object SyncRoot => _items;

		/// <inheritdoc />
		public T this[int index]
		{
			get { lock (_items) return _items[index]; }
			set
			{
				T old;

				lock (_items)
				{
					old = _items[index];
					_items[index] = value;
				}

				Removed?.Invoke(old);
				Added?.Invoke(value);
			}
		}

		/// <inheritdoc />
		public int Count { get { lock (_items) return _items.Count; } }

		/// <inheritdoc />
		public bool IsReadOnly => false;

		/// <inheritdoc />
		public void Add(T item)
		{
			lock (_items)
				_items.Add(item);

			Added?.Invoke(item);
		}

		/// <inheritdoc />
		public void Insert(int index, T item)
		{
			lock (_items)
				_items.Insert(index, item);

			Added?.Invoke(item);
		}

		/// <inheritdoc />
		public bool Remove(T item)
		{
			bool removed;

			if (Contains(item))
				Removing?.Invoke(item);

			lock (_items)
				removed = _items.Remove(item);

			if (removed)
				Removed?.Invoke(item);

			return removed;
		}

		/// <inheritdoc />
		public void RemoveAt(int index)
		{
			T item;

			Removing?.Invoke(this[index]);

			lock (_items)
			{
				item = _items[index];
				_items.RemoveAt(index);
			}

			Removed?.Invoke(item);
		}

		/// <inheritdoc />
		public void Clear()
		{
			T[] items;

			Clearing?.Invoke();

			lock (_items)
			{
				items = _items.ToArray();
				_items.Clear();
			}

			foreach (var item in items)
				Removed?.Invoke(item);
		}

		/// <inheritdoc />
		public bool Contains(T item) { lock (_items) return _items.Contains(item); }

		/// <inheritdoc />
		public int IndexOf(T item) { lock (_items) return _items.IndexOf(item); }

		/// <inheritdoc />
		public void CopyTo(T[] array, int arrayIndex) { lock (_items) _items.CopyTo(array, arrayIndex); }

		/// <inheritdoc />
		public IEnumerator<T> GetEnumerator()
		{
			T[] copy;

			lock (_items)
				copy = _items.ToArray();

			return ((IEnumerable<T>)copy).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
