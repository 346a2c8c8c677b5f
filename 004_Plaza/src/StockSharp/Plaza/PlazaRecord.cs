#region Using Directives

using System;
using System.Collections.Generic;

using Ecng.Common;

using StockSharp.Plaza.Metadata;

#endregion

namespace StockSharp.Plaza
{
	/// <summary>
	/// Запись биржевых данных.
	/// </summary>
	public class PlazaRecord
	{
		/// <summary>
		/// These are the positions of the replication ID, revision and delete-flag columns. They
		/// are taken from the first three columns of the table.
		/// </summary>
		private readonly int _replIdIdx;
		private readonly int _replRevIdx;
		private readonly int _replDelIdx;

		private readonly object[] _values;

		/// <summary>
		/// Values are copied by position from 0 to Count-1, so the reader's field order must match
		/// the table's column order.
		/// </summary>
		internal PlazaRecord(PlazaTable table, IValueLookup record)
			: this(table)
		{
			if (record == null)
				throw new ArgumentNullException("record");

			for (uint i = 0; i < _values.Length; i++)
			{
				_values[i] = record.GetValue(i);
			}
		}

		/// <summary>
		/// The value array is sized to the table's column count, so a record from a reader with
		/// more fields loses the extra ones.
		/// </summary>
		private PlazaRecord(PlazaTable table)
		{
			if (table == null)
				throw new ArgumentNullException("table");

			Table = table;

			var columns = Table.Columns;

			_replIdIdx = columns.GetFirstColumn().GetIndex();
			_replRevIdx = columns.GetSecondColumn().GetIndex();
			_replDelIdx = columns.GetThirdColumn().GetIndex();

			_values = new object[columns.Count];
		}

		/// <summary>
		/// Id записи.
		/// </summary>
		public long ReplId
		{
			// Unboxing needs the exact boxed type, so this column must hold an Int64. A boxed
			// Int32 throws InvalidCastException. The same holds for the revision and delete flag.
			get { return (Int64)_values[_replIdIdx]; }
		}

		/// <summary>
		/// Ревизия.
		/// </summary>
		public long ReplRevision
		{
			get { return (Int64)_values[_replRevIdx]; }
		}

		/// <summary>
		/// Флаг удаления.
		/// </summary>
		public bool ReplDeleted
		{
			// Any nonzero value marks the record as deleted.
			get { return ((Int64)_values[_replDelIdx]) != 0; }
		}

		/// <summary>
		/// Таблица, в рамках которой существует данная запись.
		/// </summary>
		public PlazaTable Table { get; private set; }

		/// <summary>
		/// Кол-во значений в записи.
		/// </summary>
		public int Count
		{
			get { return _values.Length; }
		}

		/// <summary>
		/// Все значения.
		/// </summary>
		public IEnumerable<object> Values
		{
			get { return _values; }
		}

		/// <summary>
		/// Reads a value by the column's index and converts it. A conversion failure is rethrown as
		/// InvalidCastException naming the column and the source and target types, for example
		/// "price ... System.Double&gt;System.Decimal".
		/// </summary>
		private T Read<T>(PlazaColumn column, Func<object, T> convert)
		{
			var index = column.GetIndex();

			// Only the upper bound is checked here. A column of another table with a larger index
			// fails with this message.
			if (index >= _values.Length)
				throw new ArgumentOutOfRangeException("column", index, column.Name + " " + column.GetId() + "(" + index + ")");

			var value = _values[index];

			T result;

			try
			{
				result = convert(value);
			}
			catch (Exception ex)
			{
				throw new InvalidCastException(column.Name + " " + column.GetId() + " " + (value == null ? null : value.GetType()) + ">" + typeof(T), ex);
			}

			return result;
		}

		/// <summary>
		/// Метод содержит int значение из Record
		/// </summary>
		/// <param name="column">индекс колонки</param>
		/// <returns>Значение.</returns>
		public Int32 GetInt(PlazaColumn column)
		{
			// The boxed value must be exactly Int32. An Int16 or Int64 fails.
			return Read(column, value => (int)value);
		}

		/// <summary>
		/// Метод содержит byte значение из Record
		/// </summary>
		/// <param name="column">Колонка.</param>
		/// <returns>Значение.</returns>
		public Byte GetByte(PlazaColumn column)
		{
			return Read(column, value => (byte)value);
		}

		/// <summary>
		/// Метод содержит long значение из Record
		/// </summary>
		/// <param name="column">Колонка.</param>
		/// <returns>Значение.</returns>
		public Int64 GetLong(PlazaColumn column)
		{
			return Read(column, value => (long)value);
		}

		/// <summary>
		/// Метод содержит bool значение из Record
		/// </summary>
		/// <param name="column">Колонка.</param>
		/// <returns>Значение.</returns>
		public bool GetBool(PlazaColumn column)
		{
			// The value must be a boxed sbyte. Only 1 gives true, and every other value gives
			// false.
			return Read(column, value => (sbyte)value == 1);
		}

		/// <summary>
		/// Метод содержит string значение из Record
		/// </summary>
		/// <param name="column">Колонка.</param>
		/// <returns>Значение.</returns>
		public string GetString(PlazaColumn column)
		{
			return Read(column, value => (string)value);
		}

		/// <summary>
		/// Метод содержит DateTime значение из Record
		/// </summary>
		/// <param name="column">Колонка.</param>
		/// <returns>Значение.</returns>
		public DateTime GetDateTime(PlazaColumn column)
		{
			// The value must be a boxed ulong time stamp, which is decoded by ParseDateTimeStamp.
			return Read(column, value => ConversionExtensions.ParseDateTimeStamp((ulong)value));
		}

		/// <summary>
		/// Метод содержит decimal значение из Record
		/// </summary>
		/// <param name="column">Колонка.</param>
		/// <returns>Значение.</returns>
		public decimal GetDecimal(PlazaColumn column)
		{
			// A boxed int is returned as is. Anything else must be a boxed decimal, which is
			// returned with its trailing zeros removed, so 12.50 becomes 12.5.
			return Read(column, value => value is int ? (int)value : ((decimal)value).RemoveTrailingZeros());
		}

		/// <summary>
		/// Метод содержит значение из Record
		/// </summary>
		/// <param name="column">Колонка.</param>
		/// <returns>Значение.</returns>
		public T Get<T>(PlazaColumn column)
		{
			// Known types go through their typed readers. Any other type, such as double or byte,
			// falls back to a generic conversion of the raw value.
			if (typeof(T) == typeof(DateTime))
				return GetDateTime(column).To<T>();
			else if (typeof(T) == typeof(string))
				return GetString(column).To<T>();
			else if (typeof(T) == typeof(bool))
				return GetBool(column).To<T>();
			else if (typeof(T) == typeof(long))
				return GetLong(column).To<T>();
			else if (typeof(T) == typeof(int))
				return GetInt(column).To<T>();
			else if (typeof(T) == typeof(decimal))
				return GetDecimal(column).To<T>();
			else
				return Read(column, value => value.To<T>());
		}
	}
}
