namespace StockSharp.Plaza.Metadata
{
	using System;

	using Ecng.Common;

	/// <summary>
	/// Тип колонки biz-таблицы.
	/// </summary>
	public class PlazaType
	{
		/// <summary>
		/// The wrapped .NET type is the only state. The decimal and string subclasses are created
		/// by Parse with their own sizes.
		/// </summary>
		internal PlazaType(Type nativeType)
		{
			if (nativeType == null)
				throw new ArgumentNullException("nativeType");

			DotNetType = nativeType;
		}

		internal PlazaType(Type nativeType, PlazaBaseType baseType)
			: this(nativeType)
		{
		}

		/// <summary>
		/// Соответствующий .NET-тип.
		/// </summary>
		public Type DotNetType { get; private set; }

		/// <summary>
		/// Получить внутренний тип.
		/// </summary>
		/// <returns>Внутренний тип.</returns>
		public override string ToString()
		{
			// Only these .NET types have a Plaza name; any other type is written by its .NET name.
			// Single is widened to "f8".
			if (DotNetType == typeof(Boolean))
				return "i1";
			else if (DotNetType == typeof(Int16))
				return "i2";
			else if (DotNetType == typeof(Int32))
				return "i4";
			else if (DotNetType == typeof(Int64))
				return "i8";
			else if (DotNetType == typeof(DateTime))
				return "time";
			else if (DotNetType == typeof(Double) || DotNetType == typeof(Single))
				return "f8";
			else
				return DotNetType.Name;
		}

		/// <summary>
		/// Преобразовать .NET-тип в тип Plaza.
		/// </summary>
		/// <param name="type">.NET-тип.</param>
		/// <returns>Тип Plaza.</returns>
		public static implicit operator PlazaType(Type type)
		{
			return new PlazaType(type);
		}

		/// <summary>
		/// Преобразовать строковое представление типа в тип Plaza.
		/// </summary>
		/// <param name="value">Строковое представление типа.</param>
		/// <returns>Тип Plaza.</returns>
		public static implicit operator PlazaType(string value)
		{
			return Parse(value);
		}

		/// <summary>
		/// Преобразовать строковое представление типа в тип Plaza.
		/// </summary>
		/// <param name="value">Строковое представление типа.</param>
		/// <returns>Тип Plaza.</returns>
		public static PlazaType Parse(string value)
		{
			// Both a null and an empty string are rejected with ArgumentNullException.
			if (value.IsEmpty())
				throw new ArgumentNullException("value");

			// Matching ignores case, so "I4" and "i4" give the same type.
			value = value.ToLowerInvariant();

			switch (value)
			{
				case "i1":
					return new PlazaType(typeof(Boolean));
				case "i2":
					return new PlazaType(typeof(Int16));
				case "i4":
					return new PlazaType(typeof(Int32));
				case "i8":
					return new PlazaType(typeof(Int64));
				// "bit" and "i1" both map to Boolean, so ToString on either returns "i1".
				case "bit":
					return new PlazaType(typeof(Boolean));
				case "u1":
					return new PlazaType(typeof(Byte));
				case "u2":
					return new PlazaType(typeof(UInt16));
				case "u4":
					return new PlazaType(typeof(UInt32));
				case "u8":
					return new PlazaType(typeof(UInt64));
				case "time":
					return new PlazaType(typeof(DateTime));
				case "f8":
					return new PlazaType(typeof(Double));
			}

			// Sized types are parsed after the fixed names. Any parse failure is wrapped in one
			// ArgumentException with the input attached. For example, "d17" has no '.', so
			// parts[1] throws and is wrapped.
			try
			{
				if (value.StartsWith("c"))
				{
					var length = value.Substring(1).To<int>();
					return new PlazaStringType(length);
				}
				else if (value.StartsWith("d"))
				{
					var parts = value.Substring(1).Split('.');
					var total = parts[0].To<int>();
					var fraction = parts[1].To<int>();
					return new PlazaDecimalType(total, fraction);
				}
			}
			catch (Exception ex)
			{
				throw new ArgumentException(StringHelper.Put("Значение '{0}' не обозначает корректный тип.", value), ex);
			}

			// A value that matches no name and starts with neither 'c' nor 'd' ends here.
			throw new ArgumentException(StringHelper.Put("Значение '{0}' не обозначает корректный тип.", value));
		}
	}
}
