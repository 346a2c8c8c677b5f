// Stand-in for the maker's Ecng.Xaml library: the message box builder, commands, collections and colour/drawing helpers.
namespace Ecng.Xaml
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Collections.Specialized;
	using System.Linq;
	using System.Windows;
	using System.Windows.Input;
	using System.Windows.Media;

	/// <summary>
	/// Builds and shows a message box.
	/// </summary>
	public class MessageBoxBuilder
	{
		private string _text;
		private string _caption = string.Empty;
		private Window _owner;
		private MessageBoxImage _icon = MessageBoxImage.None;
		private MessageBoxButton _button = MessageBoxButton.OK;

		/// <summary>Sets the text.</summary>
		public MessageBoxBuilder Text(string text)
		{
			_text = text;
			return this;
		}

		/// <summary>Sets the owner (its window).</summary>
		public MessageBoxBuilder Owner(DependencyObject owner)
		{
			_owner = owner as Window ?? owner.GetWindow();
			return this;
		}

		/// <summary>Shows a warning.</summary>
		public MessageBoxBuilder Warning()
		{
			_icon = MessageBoxImage.Warning;
			return this;
		}

		/// <summary>Shows an error.</summary>
		public MessageBoxBuilder Error()
		{
			_icon = MessageBoxImage.Error;
			return this;
		}

		/// <summary>Asks yes or no.</summary>
		public MessageBoxBuilder YesNo() => Button(MessageBoxButton.YesNo);

		/// <summary>Sets the buttons.</summary>
		public MessageBoxBuilder Button(MessageBoxButton button)
		{
			_button = button;
			return this;
		}

		/// <summary>Shows the box; the button pressed.</summary>
		public MessageBoxResult Show()
			=> _owner == null
				? MessageBox.Show(_text, _caption, _button, _icon)
				: MessageBox.Show(_owner, _text, _caption, _button, _icon);
	}

	/// <summary>
	/// A command that runs an action.
	/// </summary>
	public class DelegateCommand : ICommand
	{
		private readonly Action<object> _execute;
		private readonly Func<object, bool> _canExecute;

		/// <summary>A command that can always run.</summary>
		public DelegateCommand(Action<object> execute)
			: this(execute, null)
		{
		}

		/// <summary>A command that can run when the test says so.</summary>
		public DelegateCommand(Action<object> execute, Func<object, bool> canExecute)
		{
			_execute = execute ?? throw new ArgumentNullException(nameof(execute));
			_canExecute = canExecute;
		}

		/// <inheritdoc />
		public event EventHandler CanExecuteChanged
		{
			add => CommandManager.RequerySuggested += value;
			remove => CommandManager.RequerySuggested -= value;
		}

		/// <inheritdoc />
		public bool CanExecute(object parameter) => _canExecute?.Invoke(parameter) ?? true;

		/// <inheritdoc />
		public void Execute(object parameter) => _execute(parameter);
	}

	/// <summary>
	/// An observable collection that adds many items with one notice.
	/// </summary>
	public class ObservableCollectionEx<T> : ObservableCollection<T>
	{
		/// <summary>Adds the items.</summary>
		public void AddRange(IEnumerable<T> items)
		{
			foreach (var item in items)
				Items.Add(item);

			OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}
	}

	/// <summary>
	/// Conversions between WPF and Windows Forms colours, and drawing recolouring.
	/// </summary>
	public static class XamlNativeHelper
	{
		/// <summary>The Windows Forms colour.</summary>
		public static System.Drawing.Color ToWin(this Color color) => System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);

		/// <summary>The WPF colour.</summary>
		public static Color ToWpf(this System.Drawing.Color color) => Color.FromArgb(color.A, color.R, color.G, color.B);

		private static IEnumerable<GeometryDrawing> Geometries(Drawing drawing)
			=> drawing is DrawingGroup g ? g.Children.SelectMany(Geometries) : drawing is GeometryDrawing gd ? new[] { gd } : Enumerable.Empty<GeometryDrawing>();

		/// <summary>Fills every shape of the image with the brush.</summary>
		public static void UpdateBrush(this DrawingImage image, Brush brush)
		{
			foreach (var g in Geometries(image.Drawing))
				g.Brush = brush;
		}

		/// <summary>Outlines every shape of the image with the pen.</summary>
		public static void UpdatePen(this DrawingImage image, Pen pen)
		{
			foreach (var g in Geometries(image.Drawing))
				g.Pen = pen;
		}
	}
}

namespace Ecng.Xaml.Converters
{
	using System;
	using System.Collections;
	using System.Globalization;
	using System.Windows;
	using System.Windows.Data;

	/// <summary>
	/// Shows a byte count in the largest whole unit (B, KB, MB, GB, TB).
	/// </summary>
	public class FileSizeConverter : IValueConverter
	{
		/// <inheritdoc />
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
				return null;

			var size = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
			string[] units = { "B", "KB", "MB", "GB", "TB" };
			var unit = 0;

			while (Math.Abs(size) >= 1024 && unit < units.Length - 1)
			{
				size /= 1024;
				unit++;
			}

			return size.ToString("0.##", culture ?? CultureInfo.CurrentCulture) + " " + units[unit];
		}

		/// <inheritdoc />
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
	}

	/// <summary>
	/// The dictionary's value at the key given as the parameter.
	/// </summary>
	public class DictionaryConverter : IValueConverter
	{
		/// <inheritdoc />
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
			=> value is IDictionary dict && parameter != null && dict.Contains(parameter) ? dict[parameter] : null;

		/// <inheritdoc />
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
	}

	/// <summary>
	/// The values put into <see cref="FormatString"/>.
	/// </summary>
	public class FormattingMultiConverter : IMultiValueConverter
	{
		/// <summary>The format.</summary>
		public string FormatString { get; set; }

		/// <inheritdoc />
		public virtual object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values == null || Array.Exists(values, v => v == DependencyProperty.UnsetValue))
				return DependencyProperty.UnsetValue;

			return string.Format(culture ?? CultureInfo.CurrentCulture, FormatString ?? string.Empty, values);
		}

		/// <inheritdoc />
		public virtual object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotSupportedException();
	}
}
