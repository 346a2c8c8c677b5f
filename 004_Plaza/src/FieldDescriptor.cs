/*
 * Describes one table column read from native metadata. Each constructor copies the column name
 * and type text out of unmanaged memory, parses the type with PlazaType.Parse, and stores a
 * numeric value that GetOffset returns.
 */
using Ecng.Common;

using StockSharp.Plaza.Metadata;

/// <summary>
/// Описание поля таблицы.
/// </summary>
sealed class FieldDescriptor
{
	/// <summary>
	/// Reserved and Buffer must point to null-terminated byte strings holding the name and the type
	/// text. Length becomes the GetOffset value.
	/// </summary>
	public unsafe FieldDescriptor(NativeRecord* info)
	{
		Name = new string((sbyte*)(void*)info->Reserved);
		SetFieldType(PlazaType.Parse(new string((sbyte*)(void*)info->Buffer)));
		SetOffset(info->Length);
	}

	/// <summary>
	/// Same layout through other field names: nextPointer holds the name, dataPointer holds the
	/// type text, and checksum becomes the GetOffset value.
	/// </summary>
	public unsafe FieldDescriptor(NativeBuffer* info)
	{
		Name = new string((sbyte*)(void*)info->nextPointer);
		SetFieldType(PlazaType.Parse(new string((sbyte*)(void*)info->dataPointer)));
		SetOffset(info->checksum);
	}

	/// <summary>
	/// Имя столбца в БД.
	/// </summary>
	public string Name { get; private set; }

	private PlazaType _type;

	/// <summary>
	/// Тип данных столбца.
	/// </summary>
	public PlazaType GetFieldType()
	{
		return _type;
	}

	private void SetFieldType(PlazaType value)
	{
		_type = value;
	}

	private ulong _fieldsMask;

	/// <summary>
	/// Маска столбца.
	/// </summary>
	public ulong GetOffset()
	{
		return _fieldsMask;
	}

	private void SetOffset(ulong value)
	{
		_fieldsMask = value;
	}

	public override string ToString()
	{
		return "[{0}]{1}".Put(Name, GetFieldType());
	}
}
