/*
 * Combines three bound values into one boolean that is true only when the first is
 * OperationStates.Failed and at least one of the two boolean flags is set.
 */
namespace App.Presentation
{
	using System;
	using System.Globalization;
	using System.Windows.Data;

	sealed class FailedStateConverter : IMultiValueConverter
	{
		object IMultiValueConverter.Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// Any other count or type of input yields false instead of throwing.
			if (values.Length == 3 && values[0] is OperationStates state && values[1] is bool first && values[2] is bool second)
				return state == OperationStates.Failed && (first | second);

			return false;
		}

		object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
