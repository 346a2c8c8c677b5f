/*
 * Maps a table id string to its PlazaTable through one registry shared by all instances; a
 * non-string value fails the cast, and ConvertBack always throws.
 */
namespace StockSharp.Plaza.Xaml
{
	using System;
	using System.Globalization;
	using System.Windows.Data;

	using StockSharp.Plaza.Metadata;

	internal sealed class TableIdToPlazaTableConverter : IValueConverter
	{
		private static readonly PlazaTableRegistry _registry = new PlazaTableRegistry();

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return _registry[(string)value];
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
