namespace StockSharp.Plaza.Xaml
{
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;

	using Ecng.Collections;
	using Ecng.Common;
	using Ecng.Xaml;

	using StockSharp.Plaza.Metadata;

	using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

	/// <summary>
	/// Editor <see cref="PlazaTable"/> in the property grid.
	/// </summary>
	public class PlazaTableListComboBox : Xceed.Wpf.Toolkit.CheckComboBox
	{
		#region SelectedTables

		/// <summary>
		/// Using in the markup for SelectedTables.
		/// </summary>
		public static readonly DependencyProperty SelectedTablesProperty =
			DependencyProperty.Register("SelectedTables", typeof(UniqueObservableCollection<string>), typeof(PlazaTableListComboBox),
			new UIPropertyMetadata((DependencyObject obj, DependencyPropertyChangedEventArgs e) =>
			{
				var ctrl = obj as PlazaTableListComboBox;

				if (ctrl == null)
					return;

				// The old collection is unhooked so its later changes no longer update this
				// control's text.
				var oldValue = (UniqueObservableCollection<string>)e.OldValue;

				if (oldValue != null)
					oldValue.CollectionChanged -= ctrl.OnSelectedTablesChanged;

				var newValue = (UniqueObservableCollection<string>)e.NewValue;

				// The new value must not be null, or this line throws.
				newValue.CollectionChanged += ctrl.OnSelectedTablesChanged;

				// The checked items and SelectedTables share one collection, so checking an item
				// edits the selection.
				ctrl.SelectedItemsOverride = newValue;
				ctrl.UpdateText();
			}));

		#endregion
		
		static PlazaTableListComboBox()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(PlazaTableListComboBox), new FrameworkPropertyMetadata(typeof(PlazaTableListComboBox)));
		}

		private readonly UniqueObservableCollection<string> _tables = new UniqueObservableCollection<string>();

		/// <summary>
		/// Initializes a new instance of the<see cref="PlazaTableListComboBox"/>.
		/// </summary>
		public PlazaTableListComboBox()
		{
			var registry = new PlazaTableRegistry();

			// Every registry table is offered. Only the registry defaults start selected.
			Tables.AddRange(registry.AllTables.Select(t => t.Id));

			ItemsSource = _tables;
			// Assigned before the defaults are added, so the change handler is already attached
			// and the text counts them.
			SelectedTables = new UniqueObservableCollection<string>();
			SelectedTables.AddRange(registry.DefaultTables.Select(t => t.Id));
		}

		/// <summary>
		/// The tables, available for selection.
		/// </summary>
		public ICollection<string> Tables
		{
			get { return _tables; }
		}

		private void OnSelectedTablesChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			UpdateText();
		}

		/// <summary>
		/// Selected tables.
		/// </summary>
		public UniqueObservableCollection<string> SelectedTables
		{
			get { return (UniqueObservableCollection<string>)GetValue(SelectedTablesProperty); }
			set { SetValue(SelectedTablesProperty, value); }
		}

		/// <summary>
		/// Called when the selected value changes.
		/// </summary>
		/// <param name="oldValue">Old value.</param>
		/// <param name="newValue">New value.</param>
		protected override void OnSelectedValueChanged(string oldValue, string newValue)
		{
			base.OnSelectedValueChanged(oldValue, newValue);

			UpdateText();
		}

		private void UpdateText()
		{
			// The text is a fixed prefix followed by the number of selected tables, or 0 when
			// there is no collection.
			Text = ResourceStrings.DecodeString(1600646104) + (SelectedTables == null ? 0 : SelectedTables.Count);
		}
	}

	/// <summary>
	/// Editor <see cref="PlazaTableListComboBox"/> in the property grid.
	/// </summary>
	public class PlazaTableListComboBoxEditor : TypeEditor<PlazaTableListComboBox>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PlazaTableListComboBoxEditor"/>.
		/// </summary>
		public PlazaTableListComboBoxEditor()
		{
		}

		/// <summary>
		/// Used to initialize the ValueProperty with the appropriate dependency property of the editor.
		/// </summary>
		protected override void SetValueDependencyProperty()
		{
			// The property grid binds its value to SelectedTables.
			ValueProperty = PlazaTableListComboBox.SelectedTablesProperty;
		}
	}
}
