/*
 * Turns a UnitTypes value into its suffix text. It falls back to "%" when the value is not a
 * UnitTypes or its suffix is empty or blank, and converting back throws.
 */
namespace App.Presentation
{
	using System;
	using System.Globalization;
	using System.Windows.Data;

	using Ecng.Common;

	using StockSharp.Messages;

	sealed class UnitTypeSuffixConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var suffix = ((value is UnitTypes type) ? type.GetTypeSuffix() : null);
			return (!suffix.IsEmptyOrWhiteSpace()) ? suffix : "%";
		}

		object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
