// Stand-in for the Xceed WPF toolkit (windows target): the check combo box and the property-grid
// type editor the 004 Xaml controls derive from.
namespace Xceed.Wpf.Toolkit.Primitives
{
	using System.Windows;

	/// <summary>
	/// An item was checked or unchecked.
	/// </summary>
	public class ItemSelectionChangedEventArgs : RoutedEventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ItemSelectionChangedEventArgs"/>.
		/// </summary>
		public ItemSelectionChangedEventArgs(object item, bool isSelected)
		{
			Item = item;
			IsSelected = isSelected;
		}

		/// <summary>The item.</summary>
		public object Item { get; }

		/// <summary>Whether it is checked now.</summary>
		public bool IsSelected { get; }
	}
}

namespace Xceed.Wpf.Toolkit
{
	using System.Collections;
	using System.Collections.ObjectModel;
	using System.Windows.Controls;

	using Xceed.Wpf.Toolkit.Primitives;

	/// <summary>
	/// A combo box whose items are checked; <see cref="Text"/> is its caption.
	/// </summary>
	public class CheckComboBox : ItemsControl
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CheckComboBox"/>.
		/// </summary>
		public CheckComboBox()
		{
			SelectedItems.CollectionChanged += (s, e) =>
			{
				foreach (var item in e.NewItems ?? new object[0])
					OnItemSelectionChanged(new ItemSelectionChangedEventArgs(item, true));

				foreach (var item in e.OldItems ?? new object[0])
					OnItemSelectionChanged(new ItemSelectionChangedEventArgs(item, false));
			};
		}

		/// <summary>The checked items.</summary>
		public ObservableCollection<object> SelectedItems { get; } = new ObservableCollection<object>();

		/// <summary>The caption.</summary>
		public string Text { get; set; }

		/// <summary>Called when an item is checked or unchecked.</summary>
		protected virtual void OnItemSelectionChanged(ItemSelectionChangedEventArgs e)
		{
		}
	}
}

namespace Xceed.Wpf.Toolkit.PropertyGrid.Editors
{
	using System.Windows;

	/// <summary>
	/// A property-grid editor made of the control <typeparamref name="T"/>, bound through its
	/// <see cref="ValueProperty"/> (the grid is not part of the stand-in).
	/// </summary>
	public abstract class TypeEditor<T>
		where T : FrameworkElement
	{
		/// <summary>The control's property that holds the value.</summary>
		protected DependencyProperty ValueProperty { get; set; }

		/// <summary>Sets <see cref="ValueProperty"/>.</summary>
		protected virtual void SetValueDependencyProperty()
		{
		}
	}
}
