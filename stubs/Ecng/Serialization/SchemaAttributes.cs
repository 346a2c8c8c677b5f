// Stand-in for the maker's Ecng.Serialization library: the schema and factory attributes.
namespace Ecng.Serialization
{
	using System;

	/// <summary>Where a schema looks for its fields.</summary>
	public enum SearchBy
	{
		/// <summary>Properties.</summary>
		Properties,

		/// <summary>Fields.</summary>
		Fields,
	}

	/// <summary>Which members a schema sees.</summary>
	public enum VisibleScopes
	{
		/// <summary>Public.</summary>
		Public,

		/// <summary>Non-public.</summary>
		NonPublic,

		/// <summary>Both.</summary>
		Both,
	}

	/// <summary>How the schema of a type is built.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class TypeSchemaFactoryAttribute : Attribute
	{
		/// <summary>Initializes a new instance of the <see cref="TypeSchemaFactoryAttribute"/>.</summary>
		public TypeSchemaFactoryAttribute(SearchBy searchBy, VisibleScopes visibleScopes)
		{
			SearchBy = searchBy;
			VisibleScopes = visibleScopes;
		}

		/// <summary>Where the schema looks.</summary>
		public SearchBy SearchBy { get; }

		/// <summary>Which members it sees.</summary>
		public VisibleScopes VisibleScopes { get; }
	}

	/// <summary>The factory of a type's entities.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class EntityFactoryAttribute : Attribute
	{
		/// <summary>Initializes a new instance of the <see cref="EntityFactoryAttribute"/>.</summary>
		public EntityFactoryAttribute(Type factoryType)
		{
		}
	}

	/// <summary>Creates entities without running their constructors.</summary>
	public class UnitializedEntityFactory<T>
	{
	}
}
