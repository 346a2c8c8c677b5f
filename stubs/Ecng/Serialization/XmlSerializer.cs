// Stand-in for the maker's Ecng.Serialization library: object graphs to XML files and back, and the relation attribute.
namespace Ecng.Serialization
{
	using System;
	using System.IO;
	using System.Runtime.Serialization;

	/// <summary>
	/// Writes and reads values of one type.
	/// </summary>
	public abstract class Serializer<T>
	{
		public abstract void Serialize(T graph, string fileName);

		public abstract T Deserialize(string fileName);
	}

	/// <summary>
	/// Writes and reads values as XML (data contracts: primitives keep their types).
	/// </summary>
	public class XmlSerializer<T> : Serializer<T>
	{
		private readonly DataContractSerializer _serializer = new DataContractSerializer(typeof(T));

		public override void Serialize(T graph, string fileName)
		{
			using (var stream = File.Create(fileName))
				_serializer.WriteObject(stream, graph);
		}

		public override T Deserialize(string fileName)
		{
			using (var stream = File.OpenRead(fileName))
				return (T)_serializer.ReadObject(stream);
		}
	}

	/// <summary>
	/// Marks a property holding the entities related to its owner, listed by the given list type.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class RelationManyAttribute : Attribute
	{
		public RelationManyAttribute(Type listType)
		{
			ListType = listType ?? throw new ArgumentNullException(nameof(listType));
		}

		public Type ListType { get; }
	}
}
