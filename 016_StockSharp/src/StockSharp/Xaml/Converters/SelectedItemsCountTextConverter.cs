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
			// The editors bind their whole collection; its item count is inserted into a localized
			// format string, and no collection counts as none.
			return LocalizedStrings.Str1852Params.Put((value as System.Collections.IEnumerable)?.Cast<object>().Count() ?? 0);
		}

		object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
