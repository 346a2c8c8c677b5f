/*
 * Hosts the credentials panel in a window and passes its credential lists through; when the
 * panel's checked save raises Saving, the window sets DialogResult to true.
 */
namespace StockSharp.Xaml
{
	using System.Collections.Generic;

	using DevExpress.Xpf.Core;

	using StockSharp.Server.Core;

	/// <summary>
	/// Window for editing user credentials and their permissions.
	/// </summary>
	public partial class PermissionCredentialsWindow
	{
		public PermissionCredentialsWindow()
		{
			InitializeComponent();
		}

		public IList<PermissionCredentials> Credentials => CredentialsPanel.Credentials;

		public IEnumerable<PermissionCredentials> ChangedCredentials => CredentialsPanel.ChangedCredentials;

		private void PermControlSaving()
		{
			DialogResult = true;
		}
	}
}
