/*
 * Maps a bound boolean to a font weight: true gives bold, while false, null or any non-boolean
 * value gives normal, and converting back throws.
 */
namespace App.Presentation
{
	using System;
	using System.Globalization;
	using System.Windows;
	using System.Windows.Data;

	sealed class BoolToBoldConverter : IValueConverter
	{
		object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var boldVal = value as bool?;
			return (boldVal != null && boldVal.Value) ? FontWeights.Bold : FontWeights.Normal;
		}

		object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
