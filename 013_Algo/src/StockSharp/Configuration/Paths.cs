namespace StockSharp.Configuration
{
	using System;
	using System.IO;

	/// <summary>
	/// Folders and addresses the programs share.
	/// </summary>
	public static class Paths
	{
		/// <summary>
		/// The per-user data folder of the company's programs (licences, settings).
		/// </summary>
		public static readonly string CompanyPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "Trading");

		/// <summary>
		/// The address of the web site shown in messages.
		/// </summary>
		public static string GetWebSiteUrl()
		{
			return "http://localhost/";
		}
	}
}
