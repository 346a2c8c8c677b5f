namespace StockSharp.Algo
{
	/// <summary>
	/// The login and password of the maker's servers.
	/// </summary>
	public class ServerCredentials
	{
		/// <summary>
		/// The process-wide credentials.
		/// </summary>
		public static ServerCredentials Instance { get; } = new ServerCredentials();

		/// <summary>
		/// The login.
		/// </summary>
		public string Login { get; set; }

		/// <summary>
		/// The password.
		/// </summary>
		public string Password { get; set; }
	}
}
