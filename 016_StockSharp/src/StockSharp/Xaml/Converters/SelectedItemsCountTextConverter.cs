namespace StockSharp.Xaml.Converters
{
	using System;
	using System.Globalization;
	using System.Windows.Data;

	using Ecng.Common;

	using StockSharp.Localization;

	/// <summary>
	/// Convert selected items count to string.
	/// </summary>
	public sealed class SelectedItemsCountTextConverter : IValueConverter
	{
		object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// The count is inserted into a localized format string, so any value, including null,
			// is formatted as given.
			return LocalizedStrings.Str1852Params.Put(value);
		}

		object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
