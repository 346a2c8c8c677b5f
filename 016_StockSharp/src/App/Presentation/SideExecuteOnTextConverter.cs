/*
 * Builds a label from three bound values: a pattern string, an order side and a market-depth
 * execute-on mode. A non-blank pattern is returned as it is. Otherwise both enums must be present,
 * and their display names are joined with a colon.
 */
namespace App.Presentation
{
	using System;
	using System.Globalization;
	using System.Windows.Data;

	using Ecng.ComponentModel;
	using Ecng.Common;

	using StockSharp.Messages;
	using StockSharp.Xaml;

	sealed class SideExecuteOnTextConverter : IMultiValueConverter
	{
		object IMultiValueConverter.Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// A null array or a wrong number of values gives null.
			if (values == null || values.Length != 3)
				return null;

			var pattern = values[0] as string;

			var side = values[1] as Sides?;
			var execute = values[2] as MarketDepthExecuteOn?;

			if (!pattern.IsEmptyOrWhiteSpace())
				return pattern;

			// A wrongly typed value also ends up here, because the as-casts turn it into null.
			if (side == null || execute == null)
				return null;

			return Ecng.ComponentModel.Extensions.GetDisplayName(side.Value) + @":" + Ecng.ComponentModel.Extensions.GetDisplayName(execute.Value);
		}

		object[] IMultiValueConverter.ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
