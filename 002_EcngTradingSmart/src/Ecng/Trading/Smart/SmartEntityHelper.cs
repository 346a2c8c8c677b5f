/*
 * Extension methods that store SmartCOM values on portfolios, orders and securities, each under
 * its own fixed key in ExtensionInfo, all through Set. Storing a value notifies no one. Listeners
 * learn of changes only when NotifyChanged is called, so a batch of setters can be followed by a
 * single notification.
 */
namespace Ecng.Trading.Smart
{
	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// Setters of the SmartCOM values that <see cref="SmartTrader"/> keeps in the entities' <see cref="IExtendableEntity.ExtensionInfo"/>.
	/// </summary>
	static class SmartEntityHelper
	{
		/// <summary>
		/// The key alone tells the setters apart. Each setter writes one fixed key, so a new setter
		/// that reused an existing key would write into that same value.
		/// </summary>
		private static void Set(IExtendableEntity entity, string key, object value)
		{
			entity.ExtensionInfo[key] = value;
		}

		public static void SetSmartId(this Portfolio portfolio, string value) => Set(portfolio, "PortfolioSmartId", value);
		public static void SetSmartClientCode(this Order order, int value) => Set(order, "OrderSmartClientCode", value);
		public static void SetSmartCode(this Security security, string value) => Set(security, "SecuritySmartCode", value);
		public static void SetSmartSecurityCode(this Security security, string value) => Set(security, "SecuritySmartSecurityCode", value);
		public static void SetSmartStrike(this Security security, double value) => Set(security, "SecuritySmartStrike", value);
		public static void SetSmartFractionStep(this Security security, double value) => Set(security, "SecuritySmartFractionStep", value);
		public static void SetSmartMinFractionStep(this Security security, double value) => Set(security, "SecuritySmartMinFractionStep", value);
		public static void SetSmartMaxFractionStep(this Security security, double value) => Set(security, "SecuritySmartMaxFractionStep", value);
		/// <summary>
		/// The volumes and the order count are stored as int, while strike and the three fraction
		/// steps are stored as double.
		/// </summary>
		public static void SetSmartBestBidVolume(this Security security, int value) => Set(security, "SecuritySmartBestBidVolume", value);
		public static void SetSmartBestAskVolume(this Security security, int value) => Set(security, "SecuritySmartBestAskVolume", value);
		public static void SetSmartOrderCount(this Security security, int value) => Set(security, "SecuritySmartOrderCount", value);

		/// <summary>Tells the entity's listeners that its SmartCOM values changed.</summary>
		public static void NotifyChanged(this IExtendableEntity entity) => entity.NotifyExtensionInfoChanged();
	}
}
