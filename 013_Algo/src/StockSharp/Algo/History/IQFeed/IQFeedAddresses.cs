namespace StockSharp.Algo.History.IQFeed
{
	using System.Net;

	using StockSharp.BusinessEntities;
	using StockSharp.Algo.Storages;

	/// <summary>
	/// Addresses of iqfeed-servers.
	/// </summary>
	public static class IQFeedAddresses
	{
		/// <summary>
		/// Default IP-address of administrative window.
		/// </summary>
		public static readonly IPEndPoint DefaultAdminAddress = new IPEndPoint(IPAddress.Loopback, 9300);

		/// <summary>
		/// Default IP-address of lookup window.
		/// </summary>
		public static readonly IPEndPoint DefaultLookupAddress = new IPEndPoint(IPAddress.Loopback, 9100);

		/// <summary>
		/// Default IP-address of Level2-feed window.
		/// </summary>
		public static readonly IPEndPoint DefaultLevel2Address = new IPEndPoint(IPAddress.Loopback, 9200);

		/// <summary>
		/// Default IP-address of Level1-feed window.
		/// </summary>
		public static readonly IPEndPoint DefaultLevel1Address = new IPEndPoint(IPAddress.Loopback, 5009);
	}
}
