/*
 * Holds WPF binding converters and a few small presentation types. Each converter maps bound
 * values to display text, a brush, a flag or a number. All but one are one-way and throw
 * NotSupportedException from ConvertBack; EndPointsConverter also parses text back into endpoints.
 * The multi-value converters return Binding.DoNothing when an input is unset or missing, so the
 * target keeps its current value instead of showing a wrong one. LoadingOverlay exposes two
 * dependency properties, ThemeAssemblyExtension picks the assembly that theme keys resolve
 * against, and SearchButtonInfo carries fixed button data.
 */
using System;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

using DevExpress.Xpf.Core;
using DevExpress.Xpf.Utils.Themes;

using Ecng.Common;
using Ecng.ComponentModel;
using Ecng.Xaml;
using Ecng.Xaml.Converters;

using StockSharp.Messages;
using StockSharp.Xaml;

using Binding = System.Windows.Data.Binding;
using UserControl = System.Windows.Controls.UserControl;

namespace App.Presentation
{
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;
	using System.Windows.Media;
	using Binding = System.Windows.Data.Binding;
	using Line = System.Windows.Shapes.Line;
	using Path = System.Windows.Shapes.Path;
	sealed class NumericFormatConverter : IValueConverter
	{
public NumericFormatConverter()
		{
		}
		object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Null is returned before GetType is called, so a null binding source never throws
			// here.
			if (value == null)
			return null;
			// Non-numeric values pass through unchanged, so the target gets the original object
			// rather than text.
			if (!value.GetType().IsNumeric())
			return value;
			// Numeric values are formatted with a format string from StringLookup, with the value
			// as its only argument.
			return string.Format(StringLookup.qc(-381171022), value);
		}
		object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
	sealed class FormatStringMultiConverter : FormattingMultiConverter
	{
public FormatStringMultiConverter()
		{
			// Only the format string is set here, and every instance gets the same looked-up
			// string.
			FormatString = StringLookup.qc(-381172146);
		}
	}
	sealed class BoolToTextConverter : IValueConverter
	{
public BoolToTextConverter()
		{
		}
		object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// The cast throws if the value is null or not a bool; true maps to looked-up text and
			// false to an empty string.
			return (bool) value ? StringLookup.qc(-381171670) : string.Empty;
		}
		object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
	sealed class MonthNameConverter : IValueConverter
	{
public MonthNameConverter()
		{
		}
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// The value must be a boxed int, and GetMonthName throws for months outside 1 to 13.
			// The name comes from the thread's UI culture, not from the culture argument.
			return System.Threading.Thread.CurrentThread.CurrentUICulture.DateTimeFormat.GetMonthName((int)value);
		}
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
	sealed class TimeInForceConverter : IMultiValueConverter
	{
public TimeInForceConverter()
		{
		}
		object IMultiValueConverter.Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Both bindings must have resolved first; returning DoNothing leaves the target as it
			// was.
			if (values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue)
			return Binding.DoNothing;
			var tif = (TimeInForce?) values[0];
			var expDate = (DateTimeOffset?) values[1];
			
			// A null TimeInForce is treated as PutInQueue, so a missing value still produces text.
			switch (tif ?? TimeInForce.PutInQueue)
			{
				case TimeInForce.PutInQueue:
					// For queued orders: no expiry gives one text, expiry today gives another, and
					// any other expiry is shown as local time in a looked-up format.
					if (expDate == null)
					return StringLookup.qc(-381180302);
					if (expDate.Value.IsToday())
					return StringLookup.qc(-381180296);
					return expDate.Value.LocalDateTime.ToString(StringLookup.qc(-381176118));
				case TimeInForce.MatchOrCancel:
					return StringLookup.qc(-381180314);
				case TimeInForce.CancelBalance:
					return StringLookup.qc(-381180308);
				default:
					// Any TimeInForce value other than the three handled ones throws.
					throw new ArgumentOutOfRangeException();
			}
		}
		object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
	sealed partial class LoadingOverlay : UserControl
	{
public LoadingOverlay()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Animation defaults to null; OverlayColor defaults to default(Color), with every channel
		/// at zero, including alpha.
		/// </summary>
		public static readonly DependencyProperty AnimationProperty = DependencyProperty.Register(StringLookup.qc(-381178513), typeof(DepthQuoteAnimator), typeof(LoadingOverlay), new PropertyMetadata(null));
		public static readonly DependencyProperty OverlayColorProperty = DependencyProperty.Register(StringLookup.qc(-381178529), typeof(Color), typeof(LoadingOverlay), new PropertyMetadata(default(Color)));
		/// <summary>
		/// These wrappers only forward to GetValue and SetValue, because WPF bindings and styles
		/// set the property directly and would skip any extra logic placed here.
		/// </summary>
		public DepthQuoteAnimator Animation
		{
			get
			{
				return (DepthQuoteAnimator)GetValue(AnimationProperty);
			}
			set
			{
				SetValue(AnimationProperty, value);
			}
		}
		public Color OverlayColor
		{
			get
			{
				return (Color)GetValue(OverlayColorProperty);
			}
			set
			{
				SetValue(OverlayColorProperty, value);
			}
		}
	}
	sealed class EndPointsConverter : IValueConverter
	{
public EndPointsConverter()
		{
		}
		object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Input that is not an endpoint sequence gives null; otherwise each endpoint is turned
			// into a string and the results are joined with commas.
			return !(value is IEnumerable<EndPoint> collection) ? null : collection.Select(i => i.To<string>()).JoinComma();
		}
		object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Reverses Convert: the text is split on commas, each piece is parsed to an EndPoint,
			// and the result is an array.
			return value.To<string>().SplitByComma().Select(i => i.To<EndPoint>()).ToArray();
		}
	}
	sealed class NullToZeroDecimalConverter : IValueConverter
	{
public NullToZeroDecimalConverter()
		{
		}
		object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Null becomes decimal zero; any other value, decimal or not, passes through as is.
			return value ?? 0m;
		}
		object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
	sealed class NotNullConverter : IValueConverter
	{
public NotNullConverter()
		{
		}
		object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return value != null;
		}
		object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
	sealed class SingleLineConverter : IValueConverter
	{
public SingleLineConverter()
		{
		}
		object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Non-string values give null. Only exact Environment.NewLine sequences are replaced
			// with the looked-up separator, so a lone line feed stays when the platform newline is
			// CR LF.
			return (value as string)?.Replace(Environment.NewLine, StringLookup.qc(-381180852));
		}
		object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
	sealed class PlatformBrushConverter : IMultiValueConverter
	{
public PlatformBrushConverter()
		{
		}
		object IMultiValueConverter.Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// If either input cannot be read as the expected type, the brush is left unchanged.
			var feature = values[0].WpfCast<TargetPlatformFeature>();
			var value = values[1].WpfCast<bool?>();
			
			if (feature == null || (value == null))
			return Binding.DoNothing;
			// The result is Black for AnyCPU, for x86 when the flag is false, and for x64 when the
			// flag is true; every other case is Transparent. For example, x86 with true passes all
			// three tests and gives Transparent.
			if ((feature.Platform != Platforms.AnyCPU) && (value.Value || (feature.Platform != Platforms.x86)) && (!value.Value || (feature.Platform != Platforms.x64)))
			return Brushes.Transparent;
			return Brushes.Black;
		}
		object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
	sealed class DoNothingConverter : IValueConverter
	{
public DoNothingConverter()
		{
		}
		object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Convert returns DoNothing on every call, so a binding that uses this converter never
			// updates its target.
			return Binding.DoNothing;
		}
		object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
	sealed class JoinTextConverter : IMultiValueConverter
	{
public JoinTextConverter()
		{
		}
		object IMultiValueConverter.Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var v1 = values[0].WpfCast<string>();
			var v2 = values[1].WpfCast<string>();
			
			// When both parts are empty the target is left unchanged, when one is empty the other
			// is returned alone, and otherwise they are joined with a looked-up separator.
			if (v1.IsEmpty())
			{
				if (v2.IsEmpty())
				return Binding.DoNothing;
				return v2;
			}
			if (v2.IsEmpty())
			return v1;
			return v1 + StringLookup.qc(-381174081) + v2;
		}
		object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
	sealed class ItemDescriptionConverter : IValueConverter
	{
public ItemDescriptionConverter()
		{
		}
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Anything that is not an IItemsSourceItem, including null, gives null.
			return (value as IItemsSourceItem)?.Description;
		}
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
	sealed class ThemeAssemblyExtension : ThemeKeyExtensionBase<TextEditThemeKeys>
	{
public ThemeAssemblyExtension()
		{
		}
		/// <summary>
		/// Theme keys resolve against the assembly of TypeInTargetAssembly when it is set, and
		/// otherwise against the assembly that holds this extension.
		/// </summary>
		public override System.Reflection.Assembly Assembly => TypeInTargetAssembly == null ? GetType().Assembly : TypeInTargetAssembly.Assembly;
	}
	/// <summary>
	/// Immutable holder: all four values are set once in the constructor and exposed through
	/// getter-only properties.
	/// </summary>
	sealed class SearchButtonInfo
	{
		readonly String glyph;
		readonly Visibility visibility;
		readonly String toolTip;
		readonly ICommand command;

public SearchButtonInfo(String glyph, Visibility visibility, String tooltip, ICommand command)
		{
			this.glyph = glyph;
			this.visibility = visibility;
			toolTip = tooltip;
			this.command = command;
		}
		public String Glyph
		{
			get { return glyph; }
		}
		public Visibility Visibility
		{
			get { return visibility; }
		}
		public String ToolTip
		{
			get { return toolTip; }
		}
		public ICommand Command
		{
			get { return command; }
		}
	}
}
