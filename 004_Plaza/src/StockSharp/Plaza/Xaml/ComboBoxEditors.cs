namespace StockSharp.Plaza.Xaml
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using Xceed.Wpf.Toolkit;
	using Xceed.Wpf.Toolkit.Primitives;
	using Xceed.Wpf.Toolkit.PropertyGrid.Editors;
	using System.Windows;
	using System.Windows.Controls;
	using StockSharp.Plaza.Metadata;
	using StockSharp.Localization;

	/// <summary>
	/// <see cref="CheckComboBox"/> for selecting tables.
	/// </summary>
	public class PlazaTableListComboBox : CheckComboBox
	{
		/// <summary>
		/// Built once in the static constructor and shared as the item source of every instance.
		/// </summary>
		private static readonly IEnumerable<string> _tables;

		/// <summary>
		/// <see cref="DependencyProperty"/> for <see cref="PlazaTableListComboBox.SelectedTables"/>.
		/// </summary>
		public static readonly DependencyProperty SelectedTablesProperty = DependencyProperty.Register("SelectedTables", typeof(IEnumerable<string>), typeof(PlazaTableListComboBox), new UIPropertyMetadata(
			(sender, args) =>
			{
				var combo = sender as PlazaTableListComboBox;

				if (combo == null)
					return;

				// Counts the entries of the new value, duplicates included, for the caption.
				int idx = 0;
				// Starts with every current selection. Whatever is not in the new value remains
				// here and is deselected afterwards.
				var exclude = combo.SelectedItems.Cast<string>().ToList();

				foreach (var tableId in (IEnumerable<string>)args.NewValue)
				{
					if (!combo.SelectedItems.Contains(tableId))
						combo.SelectedItems.Add(tableId);

					exclude.Remove(tableId);
					idx++;
				}

				exclude.ForEach(t => combo.SelectedItems.Remove(t));
				combo.Text = LocalizedStrings.Str1544 + idx;

				// Pushes the new selection into the attached registry, if one is set.
				var registry = (PlazaTableRegistry)sender.GetValue(TableRegistryProperty);

				if (registry != null)
					registry.SyncTables((IEnumerable<string>)args.NewValue);
			}));

		/// <summary>
		/// <see cref="DependencyProperty"/> for <see cref="PlazaTableListComboBox.TableRegistry"/>.
		/// </summary>
		public static readonly DependencyProperty TableRegistryProperty = DependencyProperty.Register("TableRegistry", typeof(PlazaTableRegistry), typeof(PlazaTableListComboBox), new UIPropertyMetadata(
			(sender, args) =>
			{
				var combo = sender as PlazaTableListComboBox;

				if (combo == null)
					return;

				var registry = (PlazaTableRegistry)args.NewValue;

				// Taking the selection from the registry triggers the SelectedTables callback,
				// which syncs the same ids back into the registry.
				if (registry != null)
					combo.SelectedTables = registry.SelectedTables.Select(t => t.Id);
			}));

		static PlazaTableListComboBox()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(PlazaTableListComboBox), new FrameworkPropertyMetadata(typeof(PlazaTableListComboBox)));
			_tables = new PlazaTableRegistry().AllTables.Select(t => t.Id).ToArray();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlazaTableListComboBox"/>.
		/// </summary>
		public PlazaTableListComboBox()
		{
			ItemsSource = _tables;
			// Runs before any registry is attached, so only the check boxes and caption change.
			SelectedTables = new PlazaTableRegistry().DefaultTables.Select(t => t.Id);
		}

		/// <summary>
		/// Selected tables.
		/// </summary>
		public IEnumerable<string> SelectedTables
		{
			get { return (IEnumerable<string>)GetValue(SelectedTablesProperty); }
			// Stored as an array snapshot, so later changes to the source sequence do not alter
			// the property. The callback can also enumerate it more than once.
			set { SetValue(SelectedTablesProperty, value.ToArray()); }
		}

		/// <summary>
		/// To handle an event <see cref="CheckComboBox.ItemSelectionChanged"/>.
		/// </summary>
		/// <param name="e">Event data.</param>
		protected override void OnItemSelectionChanged(ItemSelectionChangedEventArgs e)
		{
			base.OnItemSelectionChanged(e);
			// Every user check or uncheck rewrites SelectedTables, which keeps the registry in
			// step with the control.
			SelectedTables = SelectedItems.Cast<string>();
		}
	}

	/// <summary>
	/// <see cref="TypeEditor{T}"/> for <see cref="PlazaTableListComboBox"/>.
	/// </summary>
	public class PlazaTableListComboBoxEditor : TypeEditor<PlazaTableListComboBox>
	{
		/// <summary>
		/// Set the dependency property for <see cref="TypeEditor.Value"/>.
		/// </summary>
		protected override void SetValueDependencyProperty()
		{
			ValueProperty = PlazaTableListComboBox.SelectedTablesProperty;
		}
	}

	/// <summary>
	/// <see cref="TypeEditor{T}"/> for <see cref="PlazaTableRegistry"/>.
	/// </summary>
	public class PlazaTableRegistryComboBoxEditor : TypeEditor<PlazaTableListComboBox>
	{
		/// <summary>
		/// Set the dependency property for <see cref="TypeEditor.Value"/>.
		/// </summary>
		protected override void SetValueDependencyProperty()
		{
			// Uses the same control, but the property grid value is the registry object rather
			// than a list of ids.
			ValueProperty = PlazaTableListComboBox.TableRegistryProperty;
		}
	}
}
