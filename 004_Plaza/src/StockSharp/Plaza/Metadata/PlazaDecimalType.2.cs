namespace StockSharp.Plaza.Metadata
{
	using System;

	using Ecng.Common;

	/// <summary>
	/// Информация о типе десятичной дроби колонки Plaza.
	/// </summary>
	public class PlazaDecimalType : PlazaType
	{
		/// <summary>
		/// Describes a decimal column by its total digits and the digits after the point.
		/// </summary>
		private int _precision;

		internal PlazaDecimalType(int precision, int scale)
			: base(typeof(decimal))
		{
			// Both precision and scale must be at least 1. Zero or a negative value throws
			// ArgumentOutOfRangeException.
			if (precision < 1)
				throw new ArgumentOutOfRangeException(nameof(precision));

			if (scale < 1)
				throw new ArgumentOutOfRangeException(nameof(scale));

			SetPrecision(precision);
			SetScale(scale);
		}

		/// <summary>
		/// Общая длина десятичной дроби.
		/// </summary>
		public int Precision
		{
			get { return _precision; }
		}

		private void SetPrecision(int precision)
		{
			_precision = precision;
		}

		private int _scale;

		/// <summary>
		/// Длина десятичной дроби после разделительной точки.
		/// </summary>
		public int Scale
		{
			get { return _scale; }
		}

		private void SetScale(int scale)
		{
			_scale = scale;
		}

		/// <summary>
		/// Текстовая информация по типу.
		/// </summary>
		/// <returns>Информация по типу.</returns>
		public override string ToString()
		{
			// Formats as U followed by precision and scale, so precision 20 with scale 6 gives
			// "U20,6".
			return "U{0},{1}".Put(Precision, Scale);
		}
	}
}
