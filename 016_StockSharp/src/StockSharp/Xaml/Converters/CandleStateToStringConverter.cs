/*
 * Turns a candle state into a localized display string for one-way WPF bindings; converting back
 * is not supported.
 */
namespace StockSharp.Xaml.Converters
{
	using System;
	using System.Globalization;
	using System.Windows;
	using System.Windows.Data;

	using StockSharp.Messages;
	using StockSharp.Localization;

	/// <summary>
	/// Convert <see cref="CandleStates"/> to <see cref="string"/>.
	/// </summary>
	public class CandleStateToStringConverter : IValueConverter
	{
		object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// An unset value, or one that is not a CandleStates, leaves the binding target
			// unchanged instead of showing text.
			if (value == DependencyProperty.UnsetValue)
				return Binding.DoNothing;

			var state = value as CandleStates?;

			if (state == null)
				return Binding.DoNothing;

			switch (state)
			{
				case CandleStates.None:
					return LocalizedStrings.Str152;
				case CandleStates.Active:
					return LocalizedStrings.Str238;
				case CandleStates.Finished:
					return LocalizedStrings.Finished;
				default:
					// Any value outside the three handled states, such as an integer cast to the
					// enum, throws.
					throw new ArgumentOutOfRangeException(nameof(value), value, null);
			}
		}

		object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
