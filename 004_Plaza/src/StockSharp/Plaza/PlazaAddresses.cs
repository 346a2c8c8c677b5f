namespace StockSharp.Plaza
{
	using System.Net;

	using Ecng.Common;

	/// <summary>
	/// Stock FORTS address and port.
	/// </summary>
	public static class PlazaAddresses
	{
		/// <summary>
		/// Основной сервер сервиса market data.
		/// </summary>
		public static readonly IPAddress Battle = "203.0.113.10".To<IPAddress>();

		/// <summary>
		/// Test server service market data.
		/// </summary>
		public static readonly IPAddress Test = "203.0.113.20".To<IPAddress>();

		/// <summary>
		/// Порт сервиса market data по умолчанию
		/// </summary>
		public const int DefaultPlaza2Port = 4001;

		/// <summary>
		/// Test trade session.
		/// </summary>
		public const int DefaultPlaza2TestPort = 3001;
	}
}
