/*
 * Shows user credentials in one grid and, for the selected credential, one check item per
 * UserPermissions value in a second grid. Any edit, whether a credential's own property, an added
 * or removed row, or a toggled permission, adds that credential to a changed set and raises a
 * dirty flag. The save command is enabled only after that flag is set and something subscribes to
 * Saving. Saving first checks every credential for an email and password, then raises Saving.
 * Collection changes attach or detach property-change handlers and refresh the count line, and the
 * grid layout and filter text persist through IPersistable.
 */
namespace StockSharp.Xaml
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Collections.Specialized;
	using System.ComponentModel;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;

	using Ecng.Collections;
	using Ecng.Common;
	using Ecng.ComponentModel;
	using Ecng.Serialization;
	using Ecng.Xaml;

	using Localization = StockSharp.Localization.LocalizedStrings;

	using StockSharp.Messages;
	using StockSharp.Server.Core;

	/// <summary>
	/// The panel for editing user credentials and their permissions.
	/// </summary>
	public partial class PermissionCredentialsPanel : UserControl, IPersistable
	{
		#region PermissionItem

		/// <summary>
		/// Exposes one permission of one credential as a bindable boolean that reads and writes the
		/// credential's Permissions dictionary directly.
		/// </summary>
		private sealed class PermissionItem : NotifiableObject
		{
			private readonly PermissionCredentials _permissions;
			private readonly UserPermissions _permission;
			private readonly Action _changed;
			private readonly string _displayName;

			public PermissionItem(PermissionCredentials permissions, UserPermissions permission, Action changed)
			{
				_permissions = permissions ?? throw new ArgumentNullException(nameof(permissions));
				_permission = permission;
				_changed = changed ?? throw new ArgumentNullException(nameof(changed));
				_displayName = permission.GetDisplayName();
			}

			public string Name => _displayName;

			public bool Value
			{
				// Only the key's presence counts; the value stored under it is never read here.
				get { return _permissions.Permissions.ContainsKey(_permission); }
				set
				{
					if (value)
						_permissions.Permissions.SafeAdd(_permission);
					else
						_permissions.Permissions.Remove(_permission);

					// The callback runs before NotifyChanged, so the credential is already marked
					// changed when the grid refreshes.
					_changed();
					NotifyChanged();
				}
			}
		}

		#endregion

		public static readonly RoutedCommand SaveCommand = new RoutedCommand();

		public static readonly RoutedCommand AddCommand = new RoutedCommand();

		public static readonly RoutedCommand RemoveCommand = new RoutedCommand();

		public static readonly RoutedCommand SelectAllCommand = new RoutedCommand();

		public static readonly RoutedCommand UnSelectAllCommand = new RoutedCommand();

		/// <summary>
		/// Never cleared in the shown code, so after the first edit only the Saving subscription
		/// decides whether save is enabled.
		/// </summary>
		private bool _isUserBlockChanged;
		private readonly ObservableCollection<PermissionCredentials> _permissions = new ObservableCollection<PermissionCredentials>();
		/// <summary>
		/// A set, so editing one credential several times still lists it once; deleted credentials
		/// are taken out of it.
		/// </summary>
		private readonly HashSet<PermissionCredentials> _changedPermissions = new HashSet<PermissionCredentials>();
		private readonly ObservableCollectionEx<PermissionItem> _blocks;
		private readonly string _usersCountText;

		public PermissionCredentialsPanel()
		{
			InitializeComponent();

			CredentialsGrid.ItemsSource = _permissions;
			_blocks = new ObservableCollectionEx<PermissionItem>();
			PermissionsGrid.ItemsSource = _blocks;
			_permissions.CollectionChanged += ClientInfoCollectionChanged;
			// The status text from markup is kept as a format template; UpdateCountText fills it
			// with the summary value first and the total count second.
			_usersCountText = StatusText.Text;
			UpdateCountText();
		}

		public string SaveText
		{
			get { return (string)SaveButton.Content; }
			set { SaveButton.Content = value; }
		}

		/// <summary>
		/// An explicit backing field lets AddCanExecute check whether anyone has subscribed.
		/// </summary>
		private Action _saving;

		public event Action Saving
		{
			add => _saving += value;
			remove => _saving -= value;
		}

		public IList<PermissionCredentials> Credentials => _permissions;

		public IEnumerable<PermissionCredentials> ChangedCredentials => _changedPermissions;

		private void ClientInfoCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Either list is null when the event carries no items of that kind.
			var old = e.OldItems?.Cast<PermissionCredentials>();
			var @new = e.NewItems?.Cast<PermissionCredentials>();

			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					// Subscribing lets edits inside a credential reach UserPropertyChanged and
					// mark it changed.
					@new.ForEach(u => u.PropertyChanged += UserPropertyChanged);
					UpdateCountText();
					break;
				case NotifyCollectionChangedAction.Remove:
					old.ForEach(u => u.PropertyChanged -= UserPropertyChanged);
					UpdateCountText();
					break;

				case NotifyCollectionChangedAction.Replace:
					@new?.ForEach(u => u.PropertyChanged += UserPropertyChanged);
					old?.ForEach(u => u.PropertyChanged -= UserPropertyChanged);
					UpdateCountText();
					break;
				case NotifyCollectionChangedAction.Reset:
					old?.ForEach(u => u.PropertyChanged -= UserPropertyChanged);
					UpdateCountText();
					break;
				case NotifyCollectionChangedAction.Move:
					UpdateCountText();
					break;
				default:
                    // Any action value outside the five handled ones is rejected.
                    throw new ArgumentOutOfRangeException(nameof(e), e.Action, Localization.Str1219);
			}
		}

		private void UserPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			_changedPermissions.Add((PermissionCredentials)sender);
			OnPropertiesChanged();
		}

		private void SaveExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			// Example: a row just added by AddUserExecute has an empty email and password, so the
			// warning shows and Saving is not raised.
			if (Credentials.Any(c => c.Email.IsEmpty() || c.Password.IsEmpty()))
			{
				new MessageBoxBuilder()
				    .Owner(this)
				    .Warning()
				    .Text(Localization.LoginAndPasswordMustBeSpecified)
				    .Button(MessageBoxButton.OK)
				    .Show();

				return;
			}

			_saving?.Invoke();
		}

		private void AddCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Both are required; if edits happen before a window subscribes to Saving, save stays
			// disabled.
			e.CanExecute = _isUserBlockChanged && _saving != null;
		}

		private void AddUserCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}

		private void RemoveUserCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = CredentialsGrid?.SelectedItem != null;
		}

		private void AddUserExecute(object sender, ExecutedRoutedEventArgs e)
		{
			var credentials = new PermissionCredentials();
			_permissions.Add(credentials);
			// A new credential counts as changed before any field is filled in.
			_changedPermissions.Add(credentials);

			OnPropertiesChanged();
		}

		private void DeleteUserExecute(object sender, ExecutedRoutedEventArgs e)
		{
			// ToArray copies the selection first, so removing rows does not change the sequence
			// while it is being read.
			var users = CredentialsGrid.SelectedItems.Cast<PermissionCredentials>().ToArray();

			_permissions.RemoveRange(users);
			_changedPermissions.RemoveRange(users);

			OnPropertiesChanged();
		}

		private void OnPropertiesChanged()
		{
			_isUserBlockChanged = true;
		}

		private void BlockSelectedObjectChanged(object sender, DevExpress.Xpf.Grid.SelectedItemChangedEventArgs e)
		{
			// The list is rebuilt on every selection change, and it stays empty when nothing is
			// selected.
			_blocks.Clear();

			var credentials = (PermissionCredentials)CredentialsGrid.SelectedItem;

			if (credentials == null)
				return;

			// Each callback captures this credential, so a toggle marks the credential whose
			// permissions it changed.
			_blocks.AddRange(Enumerator.GetValues<UserPermissions>()
				.Select(p => new PermissionItem(credentials, p, () =>
				{
					_changedPermissions.Add(credentials);
					OnPropertiesChanged();
				})));
		}

		private string GetFilter() => FilterBox.Text;

		private void SetFilter(string text) => FilterBox.Text = text;

		private void FilterChanged(object sender, TextChangedEventArgs e)
		{
			CredentialsGrid.BeginEndUpdate(() =>
			{
				var text = GetFilter();
				text = text?.Trim();
				// Example: the text "  bob " is trimmed to "bob" and becomes a LIKE "%bob%"
				// criterion on the login column, with the pattern passed as a parameter. Empty or
				// whitespace-only text clears the filter.
				CredentialsGrid.FilterCriteria = text.IsEmpty() ? null : DevExpress.Data.Filtering.CriteriaOperator.Parse($"[{Server.Core.Extensions.LoginPropertyName}] LIKE ?", $"%{text}%");
			});

			UpdateCountText();
		}

		private void UpdateCountText()
		{
			// The shown count comes from the grid's first total summary item; if there is none,
			// the shown count is 0.
			var itemSummary = CredentialsGrid.TotalSummary.OfType<DevExpress.Xpf.Grid.GridSummaryItem>().FirstOrDefault();

			if (itemSummary == null)
			{
				StatusText.Text = _usersCountText.Put(0, Credentials.Count);
			}
			else
			{
				var count = CredentialsGrid.GetTotalSummaryValue(itemSummary);
				StatusText.Text = _usersCountText.Put(count, Credentials.Count);
			}
		}

		private void SelectAllExecute(object sender, ExecutedRoutedEventArgs e)
		{
			// Each assignment goes through the Value setter, so selecting all also marks the
			// credential changed.
			_blocks.ForEach(b => b.Value = true);
		}

		private void SelectAllCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = _blocks?.Count > 0;
		}

		private void UnSelectAllExecute(object sender, ExecutedRoutedEventArgs e)
		{
			_blocks.ForEach(b => b.Value = false);
		}

		/// <summary>
		/// Load settings.
		/// </summary>
		/// <param name="storage">Settings storage.</param>
		public void Load(SettingsStorage storage)
		{
			// These keys must match the ones Save writes; the filter is stored under the method
			// name "GetFilter".
			CredentialsGrid.Load(storage.GetValue<SettingsStorage>("PermGrid"));
			SetFilter(storage.GetValue<string>(nameof(GetFilter)));
		}

		/// <summary>
		/// Save settings.
		/// </summary>
		/// <param name="storage">Settings storage.</param>
		public void Save(SettingsStorage storage)
		{
			storage.SetValue("PermGrid", CredentialsGrid.Save());
			storage.SetValue(nameof(GetFilter), GetFilter());
		}
	}
}
