namespace StockSharp.Xaml.PropertyGrid
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Markup;
	using System.Collections.ObjectModel;
	using System.Net;
	using System.Linq;

	using Ecng.Common;
	using Ecng.Collections;
	using Ecng.Configuration;
	using Ecng.Serialization;
	using Ecng.Xaml;

	using StockSharp.Algo;
	using StockSharp.Localization;
	using StockSharp.Algo.Storages;
	using StockSharp.BusinessEntities;

	using DevExpress.Xpf.Editors;
	using DevExpress.Xpf.Editors.Settings;
	using DevExpress.Xpf.Editors.Helpers;

	using App.Presentation;

	using Security = StockSharp.BusinessEntities.Security;
	using StockSharp.Logging;

	/// <summary>
	/// Редактор типа диска для данных.
	/// </summary>
	public class DriveComboBoxEditor : ComboBoxEditSettings, IComponentConnector
	{
		private readonly ObservableCollection<IMarketDataDrive> _drives = new ObservableCollection<IMarketDataDrive>();
		private ComboBoxEdit _comboBoxEdit;

		static DriveComboBoxEditor()
		{
			EditorSettingsProvider.Default.RegisterUserEditor2(typeof(DriveComboBox), typeof(DriveComboBoxEditor), d => d ? (IBaseEdit)new InplaceBaseEdit() : new DriveComboBox(), () => new DriveComboBoxEditor());
		}

		/// <summary>
		/// Создать <see cref="DriveComboBoxEditor"/>.
		/// </summary>
		public DriveComboBoxEditor()
		{
			InitializeComponent();

			ItemsSource = _drives;

			var inited = false;

			void Init()
			{
				lock (this)
				{
					if (inited || DriveCache == null)
						return;

					inited = true;

					DriveCache.NewDriveCreated += AddDrive;
					DriveCache.DriveDeleted += drive => this.GuiAsync(() =>
					{
						var isSelected = SelectedDrive == drive;
						var isLocal = drive is LocalMarketDataDrive;

						_drives.RemoveWhere(d => isLocal
							? (d is LocalMarketDataDrive) && d.Path.ComparePaths(drive.Path)
							: !(d is LocalMarketDataDrive) && d.Path.To<EndPoint>().Equals(drive.Path.To<EndPoint>()));

						if (!isSelected)
							return;

						SelectedDrive = DriveCache?.DefaultDrive;
					});

					_drives.AddRange(DriveCache.Drives);
				}
			}

			ConfigManager.ServiceRegistered += (t, s) => Init();
			Init();

			_buttonAdd = new SearchButtonInfo("DatabasePlus", Visibility.Visible, LocalizedStrings.Str3657, new DelegateCommand(OnAdd));
			_buttonEdit = new SearchButtonInfo("Pencil", Visibility.Visible, LocalizedStrings.XamlStr607, new DelegateCommand(OnEdit, p => SelectedDrive != null));
			_buttonRemove = new SearchButtonInfo("DatabaseMinus", Visibility.Visible, LocalizedStrings.Str2060, new DelegateCommand(OnRemove, p => SelectedDrive != null));

			ButtonsSource = _buttons;

			ShowSearchButton = true;
			ShowEditButton = true;
			ShowDeleteButton = false;
		}

		private static DriveCache DriveCache => ServicesRegistry.DriveCache;

		/// <summary>
		/// Обработчик, вызываемый после добавления или изменения диска.
		/// </summary>
		public Action<IMarketDataDrive, bool> Changed { get; set; }

		private readonly ObservableCollection<SearchButtonInfo> _buttons = new ObservableCollection<SearchButtonInfo>();
		private readonly SearchButtonInfo _buttonAdd;
		private readonly SearchButtonInfo _buttonEdit;
		private readonly SearchButtonInfo _buttonRemove;

		private bool IsButtonVisible(SearchButtonInfo buttonInfo) => _buttons.Contains(buttonInfo);

		private void SetButton(SearchButtonInfo buttonInfo, bool visible)
		{
			if (visible)
				_buttons.TryAdd(buttonInfo);
			else
				_buttons.Remove(buttonInfo);
		}

		/// <summary>
		/// Показывать кнопку добавления.
		/// </summary>
		public bool ShowSearchButton { get => IsButtonVisible(_buttonAdd); set => SetButton(_buttonAdd, value); }

		/// <summary>
		/// Показывать кнопку изменения.
		/// </summary>
		public bool ShowEditButton { get => IsButtonVisible(_buttonEdit); set => SetButton(_buttonEdit, value); }

		/// <summary>
		/// Показывать кнопку удаления.
		/// </summary>
		public bool ShowDeleteButton { get => IsButtonVisible(_buttonRemove); set => SetButton(_buttonRemove, value); }

		private void AddDrive(IMarketDataDrive drive)
		{
			this.GuiAsync(() => _drives.Add(drive));
		}

		private IMarketDataDrive SelectedDrive
		{
			get => _comboBoxEdit != null ? (IMarketDataDrive)_comboBoxEdit.SelectedItem : ((DriveComboBox)Editor).SelectedDrive;
			set
			{
				if (_comboBoxEdit == null)
					((DriveComboBox)Editor).SelectedDrive = value;
				else
					_comboBoxEdit.SelectedItem = value;
			}
		}

		/// <inheritdoc />
		protected override void AssignToEditCore(IBaseEdit edit)
		{
			_comboBoxEdit = edit as ComboBoxEdit;

			base.AssignToEditCore(edit);
		}

		private bool _contentLoaded;

		/// <summary>
		/// InitializeComponent
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "5.0.5.0")]
		public void InitializeComponent()
		{
			if (_contentLoaded)
			{
				return;
			}
			_contentLoaded = true;
			System.Uri resourceLocater = new System.Uri("/StockSharp.Xaml;component/xaml/propertygrid/editors/drivecomboboxeditor.xaml", System.UriKind.Relative);

			System.Windows.Application.LoadComponent(this, resourceLocater);
		}

		[System.Diagnostics.DebuggerNonUserCode]
		[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "5.0.5.0")]
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
		{
			_contentLoaded = true;
		}

		private Window GetWindow()
		{
			return _comboBoxEdit != null ? _comboBoxEdit.GetWindow() : XamlHelper.GetWindow(this);
		}

		private void OnAdd(object obj)
		{
			if (DriveCache == null)
				return;

			var wnd = new StorageSettingsWindow();

			if (!wnd.ShowModal(GetWindow()))
				return;

			IMarketDataDrive newDrive = wnd.Drive;

			var existing = DriveCache.GetDrive(newDrive.Path);
			existing.Load(newDrive.Save());

			SelectedDrive = existing;

			DriveCache.Update();
			Changed?.Invoke(existing, true);
		}

		private void OnEdit(object obj)
		{
			if (DriveCache == null)
				return;

			var wnd = new StorageSettingsWindow
			{
				Drive = SelectedDrive.Clone()
			};

			if (!wnd.ShowModal(GetWindow()))
				return;

			var newDrive = wnd.Drive;

			var existing = DriveCache.GetDrive(newDrive.Path);
			existing.Load(newDrive.Save());

			SelectedDrive = existing;

			DriveCache.Update();
			Changed?.Invoke(existing, false);
		}

		private void OnRemove(object obj)
		{
			if (DriveCache == null)
				return;

			var drive = SelectedDrive;

			if (drive == null || drive == DriveCache.DefaultDrive)
				return;

			if (new MessageBoxBuilder()
				.Text(LocalizedStrings.RemoveDriveQuestion)
				.Warning()
				.YesNo()
				.Owner(GetWindow())
				.Show() == MessageBoxResult.No)
			{
				return;
			}

			DriveCache.DeleteDrive(drive);
			DriveCache.Update();

			SelectedDrive = DriveCache.DefaultDrive;
		}
	}
}
