/*
 * Maps an enum value to a boolean that is true only when the value equals the option named by the
 * string parameter, and maps a true boolean back to that option.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Ecng.Xaml.Grids.Views
{
	public class EnumBooleanConverter : IValueConverter
	{
		object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var param = parameter as string;

			if (param == null)
				return DependencyProperty.UnsetValue;

			// Values outside the enum's defined members give UnsetValue before the parameter is
			// parsed.
			if (!Enum.IsDefined(value.GetType(), value))
				return DependencyProperty.UnsetValue;

			// The parameter is parsed as the value's own enum type.
			var parsedParam = Enum.Parse(value.GetType(), param);
			return parsedParam.Equals(value);
		}

		object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var param = parameter as string;
			// Unchecking leaves the source as it is; checking yields the option.
			return param == null ? DependencyProperty.UnsetValue : Equals(value, false) ? Binding.DoNothing : Enum.Parse(targetType, param);
		}
	}
}
