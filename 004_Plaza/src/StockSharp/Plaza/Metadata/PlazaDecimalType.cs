namespace StockSharp.Plaza.Metadata
{
	using System;

	using Ecng.Common;

	/// <summary>
	/// Decimal type.
	/// </summary>
	public class PlazaDecimalType : PlazaType
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PlazaDecimalType"/>.
		/// </summary>
		/// <param name="precision">Precision.</param>
		/// <param name="scale">Scale.</param>
		internal PlazaDecimalType(int precision, int scale)
			: base(typeof(decimal), PlazaBaseType.Decimal)
		{
			// Precision and scale must each be at least 1. Zero or a negative value throws with
			// the parameter name, so a column with scale 0 cannot be described by this type.
			if (precision < 1)
				throw new ArgumentOutOfRangeException("precision");

			if (scale < 1)
				throw new ArgumentOutOfRangeException("scale");

			Precision = precision;
			Scale = scale;
		}

		/// <summary>
		/// Precision.
		/// </summary>
		public int Precision { get; private set; }

		/// <summary>
		/// Scale.
		/// </summary>
		public int Scale { get; private set; }

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>
		///  A string that represents the current object.
		/// </returns>
		public override string ToString()
		{
			// For precision 18 and scale 5 this gives "Precision18, Scale5", with no space after
			// either word.
			return "Precision{0}, Scale{1}".Put(Precision, Scale);
		}
	}
}
