namespace StockSharp.Plaza.Xaml
{
	using System.Linq;
	using System.Net;

	using Ecng.Collections;
	using Ecng.Common;

	using StockSharp.BusinessEntities;
	using StockSharp.Plaza.Metadata;
	using StockSharp.Xaml;

	/// <summary>
	/// Trading system connection settings window Plaza II.
	/// </summary>
	public partial class PlazaSettings : ITraderSettingsPanel
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PlazaSettings"/>.
		/// </summary>
		public PlazaSettings()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Connection settings.
		/// </summary>
		public string Login
		{
			get { return LoginTextBox.Text; }
			set
			{
				LoginTextBox.Text = value;

				// A non-empty login turns authorization on. An empty one leaves the checkbox as it
				// is.
				if (!value.IsEmpty())
					IsAutorization = true;
			}
		}

		/// <summary>
		/// Connection settings.
		/// </summary>
		public string Password
		{
			get { return PasswordBox.Password; }
			set
			{
				PasswordBox.Password = value;

				// Same rule as Login: only a non-empty password ticks the checkbox.
				if (!value.IsEmpty())
					IsAutorization = true;
			}
		}

		/// <summary>
		/// Connection settings.
		/// </summary>
		public string AppName
		{
			get { return AppNameTextBox.Text; }
			set { AppNameTextBox.Text = value; }
		}

		/// <summary>
		/// Connection settings.
		/// </summary>
		public bool IsAutorization
		{
			get { return AutorizationCheckBox.IsChecked == true; }
			set { AutorizationCheckBox.IsChecked = value; }
		}

		/// <summary>
		/// Connection settings.
		/// </summary>
		public EndPoint Address
		{
			get { return AddressTextBox.Text.To<EndPoint>(); }
			// A null value throws here.
			set { AddressTextBox.Text = value.ToString(); }
		}

		bool ITraderSettingsPanel.IsValid
		{
			get
			{
				if (Address == null)
					return false;

				// A password is required only when authorization is on. The login is not checked.
				if (IsAutorization && Password.IsEmpty())
					return false;

				return true;
			}
		}

		void ITraderSettingsPanel.Save(ITrader trader)
		{
			var t = (PlazaTrader)trader;
			t.Address = Address;

			// Credentials are written only with authorization on. Otherwise the trader's login and
			// password are cleared.
			if (IsAutorization)
			{
				t.Login = Login;
				t.Password = Password;
			}
			else
			{
				t.Login = string.Empty;
				t.Password = string.Empty;
			}

			t.AppName = AppName;

			t.SyncTables(TableListComboBox.SelectedTables);
		}

		void ITraderSettingsPanel.Load(ITrader trader)
		{
			var t = (PlazaTrader)trader;
			// These setters may tick the authorization box when the trader holds credentials.
			Login = t.Login;
			Password = t.Password;
			AppName = t.AppName;
			Address = t.Address;

			// Replaces the selection rather than merging it with the defaults set in the
			// constructor.
			TableListComboBox.SelectedTables = t.Tables.Select(pt => pt.Id);
		}
	}
}
