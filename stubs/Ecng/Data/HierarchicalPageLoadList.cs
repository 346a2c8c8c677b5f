// Stand-in for the maker's Ecng.Data library: a list of stored entities, filtered by its relation.
namespace Ecng.Data
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using System.Reflection;

	using Ecng.Serialization;

	using Wintellect.PowerCollections;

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

		/// <summary>Whether the whole table is loaded at once (the in-memory table always is).</summary>
		public bool BulkLoad { get; set; }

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

		/// <summary>Keep only the rows whose field (by name) equals the value.</summary>
		public void AddFilter(Pair<string, object> filter)
		{
			AddFilter(Tuple.Create(filter.First, filter.Second));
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

			FillRelations(item);
		}

		/// <summary>Write a held entity's row: the row holds the entity itself, so it is current already; an entity the list does not hold is not written.</summary>
		public virtual void Update(T item)
		{
		}

		/// <summary>The entity whose field (a written value or the member of that name) equals the value; default when none.</summary>
		public T Read(Field field, object value)
		{
			if (field == null)
				throw new ArgumentNullException(nameof(field));

			var table = Table;
			StorageRow row;

			lock (table)
				row = table.Where(IsMatch).FirstOrDefault(r => Equals(r.Values.TryGetValue(field.Name, out var v) ? v : r.Entity?.GetType().GetProperty(field.Name)?.GetValue(r.Entity), value));

			if (row == null)
				return default;

			var item = (T)row.Entity;
			FillRelations(item);
			return item;
		}

		private void FillRelations(T item)
		{
			if (item == null)
				return;

			foreach (var property in item.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
			{
				var relation = property.GetCustomAttribute<RelationManyAttribute>();

				if (relation != null)
					property.SetValue(item, Activator.CreateInstance(relation.ListType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { Storage, item }, null));
			}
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
