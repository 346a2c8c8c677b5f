namespace StockSharp.Plaza.Metadata
{
	using System;

	using Ecng.Common;

	/// <summary>
	/// Строковый тип.
	/// </summary>
	public class PlazaStringType : PlazaType
	{
		internal PlazaStringType(int length)
			: base(typeof(string), PlazaBaseType.Char)
		{
			// A zero or negative length is rejected, so every string column has at least one
			// character.
			if (length < 1)
				throw new ArgumentOutOfRangeException("length");

			Length = length;
		}

		/// <summary>
		/// Длина строки.
		/// </summary>
		public int Length { get; private set; }

		/// <summary>
		/// Возвращает строковое представление типа данных.
		/// </summary>
		/// <returns>Строковое представление типа данных.</returns>
		public override string ToString()
		{
			// For example, PlazaStringType(25) prints as char(25).
			return "char({0})".Put(Length);
		}
	}
}
