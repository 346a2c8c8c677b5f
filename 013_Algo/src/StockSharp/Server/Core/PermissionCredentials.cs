namespace StockSharp.Server.Core
{
	using System;
	using System.Collections.Generic;

	using Ecng.ComponentModel;

	/// <summary>
	/// What a user may do.
	/// </summary>
	public enum UserPermissions
	{
		/// <summary>
		/// Download data.
		/// </summary>
		Load,

		/// <summary>
		/// Upload data.
		/// </summary>
		Save,

		/// <summary>
		/// Delete data.
		/// </summary>
		Delete,

		/// <summary>
		/// Edit securities.
		/// </summary>
		EditSecurities,

		/// <summary>
		/// Edit boards.
		/// </summary>
		EditBoards,

		/// <summary>
		/// Manage the server.
		/// </summary>
		ServerManage,

		/// <summary>
		/// Trade.
		/// </summary>
		Trading,
	}

	/// <summary>
	/// A user's login, password and permissions.
	/// </summary>
	public class PermissionCredentials : NotifiableObject
	{
		private string _email;
		private string _password;

		/// <summary>
		/// The login.
		/// </summary>
		public string Email
		{
			get => _email;
			set
			{
				_email = value;
				NotifyChanged();
			}
		}

		/// <summary>
		/// The password.
		/// </summary>
		public string Password
		{
			get => _password;
			set
			{
				_password = value;
				NotifyChanged();
			}
		}

		/// <summary>
		/// The permissions, each with its scopes (name → until when, none for ever).
		/// </summary>
		public IDictionary<UserPermissions, Dictionary<string, DateTime?>> Permissions { get; } = new Dictionary<UserPermissions, Dictionary<string, DateTime?>>();

		/// <inheritdoc />
		public override string ToString() => Email;
	}

	/// <summary>
	/// Helpers of the server's users.
	/// </summary>
	public static class Extensions
	{
		/// <summary>
		/// The name of the login property, for filters.
		/// </summary>
		public static string LoginPropertyName => nameof(PermissionCredentials.Email);
	}
}
