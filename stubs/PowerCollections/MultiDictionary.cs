// Stand-in for Wintellect's PowerCollections library: a dictionary of value collections.
namespace Wintellect.PowerCollections
{
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// Keys each holding a collection of values.
	/// </summary>
	public class MultiDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, ICollection<TValue>>>
	{
		private readonly bool _allowDuplicateValues;
		private readonly Dictionary<TKey, ICollection<TValue>> _items = new Dictionary<TKey, ICollection<TValue>>();

		/// <summary>
		/// Initializes a new instance; without duplicates a value is held once per key.
		/// </summary>
		public MultiDictionary(bool allowDuplicateValues)
		{
			_allowDuplicateValues = allowDuplicateValues;
		}

		/// <summary>Adds a value to a key.</summary>
		public void Add(TKey key, TValue value)
		{
			if (!_items.TryGetValue(key, out var values))
				_items.Add(key, values = new List<TValue>());

			if (_allowDuplicateValues || !values.Contains(value))
				values.Add(value);
		}

		/// <summary>Adds every value of every key.</summary>
		public void AddRange(IEnumerable<KeyValuePair<TKey, ICollection<TValue>>> items)
		{
			foreach (var pair in items)
			{
				foreach (var value in pair.Value)
					Add(pair.Key, value);
			}
		}

		/// <inheritdoc />
		public IEnumerator<KeyValuePair<TKey, ICollection<TValue>>> GetEnumerator() => _items.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
