// Stand-in for the maker's Ecng.Serialization library: fields, schemas and an in-memory storage.
namespace Ecng.Serialization
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// A named field of a stored entity.
	/// </summary>
	public class Field
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Field"/>.
		/// </summary>
		public Field(string name)
		{
			Name = name ?? throw new ArgumentNullException(nameof(name));
		}

		/// <summary>The name.</summary>
		public string Name { get; }

		/// <inheritdoc />
		public override string ToString() => Name;
	}

	/// <summary>
	/// A field that no member of the entity holds (a link written only to storage).
	/// </summary>
	public class VoidField<T> : Field
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="VoidField{T}"/>.
		/// </summary>
		public VoidField(string name)
			: base(name)
		{
		}
	}

	/// <summary>
	/// A field with its value.
	/// </summary>
	public class SerializationItem
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SerializationItem"/>.
		/// </summary>
		public SerializationItem(Field field, object value)
		{
			Field = field ?? throw new ArgumentNullException(nameof(field));
			Value = value;
		}

		/// <summary>The field.</summary>
		public Field Field { get; }

		/// <summary>The value.</summary>
		public object Value { get; }
	}

	/// <summary>
	/// A field with its typed value.
	/// </summary>
	public class SerializationItem<T> : SerializationItem
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SerializationItem{T}"/>.
		/// </summary>
		public SerializationItem(Field field, T value)
			: base(field, value)
		{
		}
	}

	/// <summary>
	/// Fields with their values.
	/// </summary>
	public class SerializationItemCollection : List<SerializationItem>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SerializationItemCollection"/>.
		/// </summary>
		public SerializationItemCollection()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SerializationItemCollection"/> with the items.
		/// </summary>
		public SerializationItemCollection(params SerializationItem[] items)
			: base(items)
		{
		}
	}

	/// <summary>
	/// The stored shape of an entity type: its name and fields.
	/// </summary>
	public class Schema
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Schema"/>.
		/// </summary>
		public Schema(Type entityType)
		{
			EntityType = entityType ?? throw new ArgumentNullException(nameof(entityType));
		}

		/// <summary>The entity type.</summary>
		public Type EntityType { get; }

		/// <summary>The table name.</summary>
		public string Name => EntityType.Name;

		/// <summary>The fields by name.</summary>
		public FieldList Fields { get; } = new();
	}

	/// <summary>
	/// The fields of a schema by name; a field is made on first use of its name.
	/// </summary>
	public class FieldList
	{
		private readonly Dictionary<string, Field> _fields = new();

		/// <summary>The field with the name.</summary>
		public Field this[string name]
		{
			get
			{
				lock (_fields)
				{
					if (!_fields.TryGetValue(name, out var field))
						_fields.Add(name, field = new Field(name));

					return field;
				}
			}
		}
	}

	/// <summary>
	/// A stored row: the entity and the fields written with it.
	/// </summary>
	public class StorageRow
	{
		/// <summary>The entity.</summary>
		public object Entity { get; set; }

		/// <summary>The values by field name.</summary>
		public IDictionary<string, object> Values { get; } = new Dictionary<string, object>();
	}

	/// <summary>
	/// A storage of entity tables.
	/// </summary>
	public interface IStorage
	{
		/// <summary>The rows of the table; the table is made when new. Lock the list to change it.</summary>
		IList<StorageRow> GetTable(string name);
	}

	/// <summary>
	/// A storage that keeps its tables in memory.
	/// </summary>
	public class MemoryStorage : IStorage
	{
		private readonly Dictionary<string, IList<StorageRow>> _tables = new();

		/// <inheritdoc />
		public IList<StorageRow> GetTable(string name)
		{
			lock (_tables)
			{
				if (!_tables.TryGetValue(name, out var table))
					_tables.Add(name, table = new List<StorageRow>());

				return table;
			}
		}
	}
}
