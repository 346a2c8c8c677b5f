namespace StockSharp.Xaml
{
	using System;
	using System.Windows;

	using DevExpress.Xpf.Editors;
	using DevExpress.Xpf.Editors.Settings;

	using StockSharp.Algo.Storages;
	using StockSharp.Localization;
	using StockSharp.Xaml.PropertyGrid;

	/// <summary>
	/// Combo box for directory selection.
	/// </summary>
	public class DriveComboBox : ComboBoxEdit
	{
		/// <summary>
		/// The dependency property which represents the selected hierarchical storage.
		/// </summary>
		public static readonly DependencyProperty SelectedDriveProperty = DependencyProperty.Register(nameof(SelectedDrive), typeof(IMarketDataDrive), typeof(DriveComboBox), new PropertyMetadata(null, OnSelectedDriveChanged));

		/// <summary>
		/// The event of <see cref="IMarketDataDrive"/> change.
		/// </summary>
		public event Action<IMarketDataDrive, bool> Changed;

		/// <summary>
		/// Initializes a new instance of the <see cref="DriveComboBox"/>.
		/// </summary>
		public DriveComboBox()
		{
			EditValueChanged += (s, e) => SetCurrentValue(SelectedDriveProperty, SelectedItem as IMarketDataDrive);
		}

		/// <summary>
		/// To create editor settings.
		/// </summary>
		/// <returns>Editor settings.</returns>
		protected override BaseEditSettings CreateEditorSettings()
		{
			// The current Changed subscribers are copied into the settings when they are created,
			// so handlers added later are not passed on.
			return new DriveComboBoxEditor
			{
				ShowSearchButton = true,
				ShowEditButton = true,
				ShowDeleteButton = true,
				Changed = Changed,
			};
		}

		/// <summary>
		/// Process loaded event.
		/// </summary>
		protected override void OnLoadedInternal()
		{
			base.OnLoadedInternal();

			// In standalone mode the settings are applied to this control so the search, edit and
			// delete buttons appear.
			if (EditMode == EditMode.Standalone)
				Settings.ApplyToEdit(this, true, EmptyDefaultEditorViewInfo.Instance);
		}

		private static void OnSelectedDriveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var comboBox = (DriveComboBox)d;
			var newValue = (IMarketDataDrive)e.NewValue;

			// The property is written back through SelectedItem, keeping the dependency property
			// and the combo box selection in step.
			comboBox.SelectedItem = newValue;
		}

		/// <summary>
		/// Selected hierarchical storage.
		/// </summary>
		public IMarketDataDrive SelectedDrive
		{
			// The value is kept in the dependency property, which follows the combo box selection.
			get => (IMarketDataDrive)GetValue(SelectedDriveProperty);
			set => SetValue(SelectedDriveProperty, value);
		}
	}
}
