// Stand-in for the maker's Ecng.Data library: a list of stored entities, filtered by its relation.
namespace Ecng.Data
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;

	using Ecng.Serialization;

	/// <summary>
	/// The stored entities of one table that match the list's filters. Added entities are written
	/// with the filters' values, so the list finds them again.
	/// </summary>
	public abstract class HierarchicalPageLoadList<T> : IEnumerable<T>
	{
		private readonly List<Tuple<string, Func<object>>> _filters = new();

		/// <summary>
		/// Initializes a new instance of the <see cref="HierarchicalPageLoadList{T}"/>.
		/// </summary>
		protected HierarchicalPageLoadList(IStorage storage)
		{
			Storage = storage ?? throw new ArgumentNullException(nameof(storage));
			Schema = new Schema(typeof(T));
		}

		/// <summary>The storage.</summary>
		public IStorage Storage { get; }

		/// <summary>The schema of the entities.</summary>
		public Schema Schema { get; }

		/// <summary>Whether rows are written and matched through the overridden sources.</summary>
		public bool OverrideCreateDelete { get; set; }

		private IList<StorageRow> Table => Storage.GetTable(Schema.Name);

		/// <summary>Keep only the rows whose field equals the value that <paramref name="getValue"/> gives.</summary>
		public void AddFilter(Field field, object source, Func<object> getValue)
		{
			if (field == null)
				throw new ArgumentNullException(nameof(field));

			_filters.Add(Tuple.Create(field.Name, getValue ?? (() => source)));
		}

		/// <summary>Keep only the rows whose field (by name) equals the value.</summary>
		public void AddFilter(Tuple<string, object> filter)
		{
			if (filter == null)
				throw new ArgumentNullException(nameof(filter));

			_filters.Add(Tuple.Create<string, Func<object>>(filter.Item1, () => filter.Item2));
		}

		/// <summary>The fields written with a new entity when <see cref="OverrideCreateDelete"/> is set.</summary>
		protected virtual SerializationItemCollection GetOverridedAddSource(T item) => new();

		/// <summary>The fields that match a removed entity's row when <see cref="OverrideCreateDelete"/> is set.</summary>
		protected virtual SerializationItemCollection GetOverridedRemoveSource(T item) => new();

		private bool IsMatch(StorageRow row) => _filters.All(f => row.Values.TryGetValue(f.Item1, out var v) && Equals(v, f.Item2()));

		/// <summary>Write the entity as a new row.</summary>
		public virtual void Add(T item)
		{
			var row = new StorageRow { Entity = item };

			foreach (var filter in _filters)
				row.Values[filter.Item1] = filter.Item2();

			if (OverrideCreateDelete)
			{
				foreach (var field in GetOverridedAddSource(item))
					row.Values[field.Field.Name] = field.Value;
			}

			var table = Table;

			lock (table)
				table.Add(row);
		}

		/// <summary>Remove the entity's row; false when it is not in the list.</summary>
		public virtual bool Remove(T item)
		{
			var source = OverrideCreateDelete ? GetOverridedRemoveSource(item) : new SerializationItemCollection();
			var table = Table;

			lock (table)
			{
				var row = table.FirstOrDefault(r => Equals(r.Entity, item) && IsMatch(r) && source.All(f => r.Values.TryGetValue(f.Field.Name, out var v) && Equals(v, f.Value)));
				return row != null && table.Remove(row);
			}
		}

		/// <inheritdoc />
		public IEnumerator<T> GetEnumerator()
		{
			var table = Table;

			lock (table)
				return table.Where(IsMatch).Select(r => (T)r.Entity).ToList().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
