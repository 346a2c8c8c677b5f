namespace StockSharp.Xaml.Converters
{
	using System;
	using System.Windows.Data;

	using StockSharp.Algo;
	using StockSharp.Messages;

	/// <summary>
	/// To convert <see cref="DataType"/> to readable string.
	/// </summary>
	public class SeriesToStringConverter : IValueConverter
	{
		/// <summary>
		/// Convert <see cref="DataType"/> to readable string.
		/// </summary>
		public virtual object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// A value that is not a DataType throws here rather than returning Binding.DoNothing,
			// so bind only DataType sources.
			return ((DataType)value).ToReadableString();
		}

		object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
