namespace StockSharp.Smart
{
	using System.Net;

	using Ecng.Common;

	/// <summary>
	/// Привязки к IP-адресам и портам серверов SMART QUICK.
	/// </summary>
	public static class SmartAddresses
	{
		/// <summary>
		/// Порт по умолчанию.
		/// </summary>
		public const int DefaultPort = 8090;

		/// <summary>
		/// Mаjоrаll РТС. Для фьючерсного рынка. 4 торговые системы.
		/// </summary>
		public static readonly EndPoint Major = "95.167.83.72".To<EndPoint>();

		/// <summary>
		/// Mіnоr. Для фьючерсного рынка. 4 торговые систем.
		/// </summary>
		public static readonly EndPoint Minor = "95.167.83.73".To<EndPoint>();

		/// <summary>
		/// Reserv. Резервный сервер. Для фьючерсного рынка.
		/// </summary>
		public static readonly EndPoint Reserv = "95.167.83.71".To<EndPoint>();

		/// <summary>
		/// Stаlkеr. Для срочного рынка. Тестовый сервер для сертификации СМАRТ QUIСК.
		/// </summary>
		public static readonly EndPoint Stalker = "80.253.61.131".To<EndPoint>();

		/// <summary>
		/// Dеmо. Для фондовой и валютной секций. Демонстрационная версия СМАRТ ОUIСК.
		/// </summary>
		public static readonly EndPoint Demo = "176.98.130.62".To<EndPoint>();
	}
}
