namespace Ecng.Trading.Smart
{
	using System;

	using Ecng.Collections;
	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// Методы расширения для работы с <see cref="IExtendableEntity.ExtensionInfo"/>.
	/// </summary>
	public static class SmartExtensionInfoHelper
	{
		/// <summary>
		/// Совокупный объем по колечеству сделок в книге покупатея.
		/// </summary>
		public const string SecurityTotalBidsVolume = "SecurityTotalBidsVolume";

		/// <summary>
		/// The value is stored as given, but GetTotalBidsVolume unboxes it as int?, so only a boxed
		/// int or null can be read back; a long or double stored here makes the getter throw
		/// InvalidCastException.
		/// </summary>
		internal static void SetTotalBidsVolume(this Security security, object value)
		{
			security.SetExtensionInfo(SecurityTotalBidsVolume, value);
		}

		/// <summary>
		/// Получить совокупный объем по колечеству сделок в книге покупатея.
		/// </summary>
		/// <param name="security">Инструмент, информацию о котором необходимо получить.</param>
		/// <returns>Объем.</returns>
		public static int? GetTotalBidsVolume(this Security security)
		{
			return security.GetExtensionInfo<int?>(SecurityTotalBidsVolume);
		}

		/// <summary>
		/// Совокупный объем по колечеству сделок в книге продавца.
		/// </summary>
		public const string SecurityTotalAsksVolume = "SecurityTotalAsksVolume";

		/// <summary>
		/// The value is boxed as int to match the int? read in GetTotalAsksVolume.
		/// </summary>
		internal static void SetTotalAsksVolume(this Security security, int value)
		{
			security.SetExtensionInfo(SecurityTotalAsksVolume, value);
		}

		/// <summary>
		/// Получить совокупный объем по колечеству сделок в книге продавца.
		/// </summary>
		/// <param name="security">Инструмент, информацию о котором необходимо получить.</param>
		/// <returns>Объем.</returns>
		public static int? GetTotalAsksVolume(this Security security)
		{
			return security.GetExtensionInfo<int?>(SecurityTotalAsksVolume);
		}

		/// <summary>
		/// Общий объем торгов по бумаге.
		/// </summary>
		public const string SecurityTotalVolume = "SecurityTotalVolume";

		internal static void SetTotalVolume(this Security security, int value)
		{
			security.SetExtensionInfo(SecurityTotalVolume, value);
		}

		/// <summary>
		/// Получить общий объем торгов по бумаге.
		/// </summary>
		/// <param name="security">Инструмент, информацию о котором необходимо получить.</param>
		/// <returns>Объем.</returns>
		public static int? GetTotalVolume(this Security security)
		{
			return security.GetExtensionInfo<int?>(SecurityTotalVolume);
		}

		/// <summary>
		/// Цена открытой позиции, по которой были произведены незакрытые сделки.
		/// </summary>
		public const string SecurityOpenedPositionsPrice = "SecurityOpenedPositionsPrice";

		/// <summary>
		/// The value is boxed as double, so it unboxes correctly in GetOpenedPositionsPrice.
		/// </summary>
		internal static void SetOpenedPositionsPrice(this Security security, double value)
		{
			security.SetExtensionInfo(SecurityOpenedPositionsPrice, value);
		}

		/// <summary>
		/// Получить цену открытой позиции, по которой были произведены незакрытые сделки.
		/// </summary>
		/// <param name="security">Инструмент, информацию о котором необходимо получить.</param>
		/// <returns>Цена.</returns>
		public static double? GetOpenedPositionsPrice(this Security security)
		{
			return security.GetExtensionInfo<double?>(SecurityOpenedPositionsPrice);
		}

		/// <summary>
		/// Международный код ISIN
		/// </summary>
		public const string SecurityIsin = "SecurityIsin";

		internal static void SetIsin(this Security security, string value)
		{
			security.SetExtensionInfo(SecurityIsin, value);
		}

		/// <summary>
		/// Получить международный код ISIN
		/// </summary>
		/// <param name="security">Инструмент, информацию о котором необходимо получить.</param>
		/// <returns>ISIN код.</returns>
		public static string GetIsin(this Security security)
		{
			return security.GetExtensionInfo<string>(SecurityIsin);
		}

		/// <summary>
		/// Внутренний идентификатор инструмента в Smart.
		/// </summary>
		public const string SecuritySmartId = "SecuritySmartId";

		internal static void SetSmartId(this Security security, string value)
		{
			security.SetExtensionInfo(SecuritySmartId, value);
		}

		/// <summary>
		/// Получить внутренний идентификатор инструмента в Smart.
		/// </summary>
		/// <param name="security">Инструмент, информацию о котором необходимо получить.</param>
		/// <returns>Идентификатор в Smart.</returns>
		public static string GetSmartId(this Security security)
		{
			return security.GetExtensionInfo<string>(SecuritySmartId);
		}

		/// <summary>
		/// Код режима торгов.
		/// </summary>
		public const string SecurityBoard = "SecurityBoard";

		internal static void SetBoard(this Security security, string value)
		{
			security.SetExtensionInfo(SecurityBoard, value);
		}

		/// <summary>
		/// Получить код режима торгов.
		/// </summary>
		/// <param name="security">Инструмент, информацию о котором необходимо получить.</param>
		/// <returns>Код в режима.</returns>
		public static string GetBoard(this Security security)
		{
			return security.GetExtensionInfo<string>(SecurityBoard);
		}

		/// <summary>
		/// Дней до экспирации.
		/// </summary>
		public const string SecurityDaysBeforeExpiry = "SecurityDaysBeforeExpiry";

		internal static void SetDaysBeforeExpiry(this Security security, double value)
		{
			security.SetExtensionInfo(SecurityDaysBeforeExpiry, value);
		}

		/// <summary>
		/// Получить дней до экспирации.
		/// </summary>
		/// <param name="security">Инструмент, информацию о котором необходимо получить.</param>
		/// <returns>Дней до экспирации.</returns>
		public static double? GetDaysBeforeExpiry(this Security security)
		{
			return security.GetExtensionInfo<double?>(SecurityDaysBeforeExpiry);
		}

		/// <summary>
		/// Маржа для опционов покупателя.
		/// </summary>
		public const string SecurityOptionsMargin = "SecurityOptionsMargin";

		internal static void SetOptionsMargin(this Security security, double value)
		{
			security.SetExtensionInfo(SecurityOptionsMargin, value);
		}

		/// <summary>
		/// Получить маржу для опционов покупателя.
		/// </summary>
		/// <param name="security">Инструмент, информацию о котором необходимо получить.</param>
		/// <returns>Маржа.</returns>
		public static double? GetOptionsMargin(this Security security)
		{
			return security.GetExtensionInfo<double?>(SecurityOptionsMargin);
		}

		/// <summary>
		/// Маржа для синтетических опционов покупателя.
		/// </summary>
		public const string SecurityOptionsSyntheticMargin = "SecurityOptionsSyntheticMargin";

		internal static void SetOptionsSyntheticMargin(this Security security, double value)
		{
			security.SetExtensionInfo(SecurityOptionsSyntheticMargin, value);
		}

		/// <summary>
		/// Получить маржу для синтетических опционов покупателя.
		/// </summary>
		/// <param name="security">Инструмент, информацию о котором необходимо получить.</param>
		/// <returns>Маржа для синтетических.</returns>
		public static double? GetOptionsSyntheticMargin(this Security security)
		{
			return security.GetExtensionInfo<double?>(SecurityOptionsSyntheticMargin);
		}

		/// <summary>
		/// Идентификатор заявки в Smart.
		/// </summary>
		public const string OrderSmartId = "OrderSmartId";

		/// <summary>
		/// Orders use the OrderSmartId key, separate from SecuritySmartId, so the two GetSmartId
		/// overloads never read each other's values.
		/// </summary>
		internal static void SetSmartId(this Order order, string value)
		{
			order.SetExtensionInfo(OrderSmartId, value);
		}

		/// <summary>
		/// Получить идентификатор заявки в Smart.
		/// </summary>
		/// <param name="order">Заявка.</param>
		/// <returns>Идентификатор в Smart.</returns>
		public static string GetSmartId(this Order order)
		{
			return order.GetExtensionInfo<string>(OrderSmartId);
		}

		/// <summary>
		/// Текущее состояние заявки в Smart.
		/// </summary>
		public const string OrderSmartStatus = "OrderSmartStatus";

		/// <summary>
		/// The status is kept as the raw int and read back as int?. The int value is not mapped to
		/// any order state here.
		/// </summary>
		internal static void SetSmartStatus(this Order order, int value)
		{
			order.SetExtensionInfo(OrderSmartStatus, value);
		}

		/// <summary>
		///  Получить текущее состояние заявки в Smart.
		/// </summary>
		/// <param name="order">Заявка.</param>
		/// <returns>Состояние в Smart.</returns>
		public static int? GetSmartStatus(this Order order)
		{
			return order.GetExtensionInfo<int?>(OrderSmartStatus);
		}

		/// <summary>
		/// Код биржи для коннектора Smart.
		/// </summary>
		public const string PortfolioExchange = "PortfolioExchange";

		/// <summary>
		/// The exchange code is kept only in the extension dictionary, under the PortfolioExchange
		/// key.
		/// </summary>
		internal static void SetExchange(this Portfolio portfolio, string value)
		{
			portfolio.SetExtensionInfo(PortfolioExchange, value);
		}

		/// <summary>
		/// Получить код биржи для коннектора Smart.
		/// </summary>
		/// <param name="portfolio">Портфель.</param>
		/// <returns>Код биржи.</returns>
		public static string GetExchange(this Portfolio portfolio)
		{
			return portfolio.GetExtensionInfo<string>(PortfolioExchange);
		}

		/// <summary>
		/// All setters go through here. They only write to the dictionary and raise no change
		/// notification, so callers must call NotifyExtensionInfoChanged after a batch of updates.
		/// </summary>
		private static void SetExtensionInfo(this IExtendableEntity entity, string key, object val)
		{
			if (entity == null)
				throw new ArgumentNullException("entity");

			// ExtensionInfo must already exist on the entity; this helper never creates it.
			if (entity.ExtensionInfo == null)
				throw new ArgumentException("entity");

			// The indexer overwrites any earlier value for the key, and a null value is stored as
			// is.
			entity.ExtensionInfo[key] = val;
		}

		private static T GetExtensionInfo<T>(this IExtendableEntity entity, string key)
		{
			if (entity == null)
				throw new ArgumentNullException("entity");

			if (entity.ExtensionInfo == null)
				throw new ArgumentException("entity");

			// The cast unboxes exactly, so each setter's parameter type must match the getter's T.
			// For example, an int stored by SetSmartStatus reads back as int?, but a double read
			// as int? throws. A null result becomes null for the string and nullable types used
			// here.
			return (T)entity.ExtensionInfo.TryGetValue(key);
		}

		/// <summary>
		/// The entity must implement INotifyPropertyChangedEx, or the cast below throws
		/// InvalidCastException. Listeners see one change named "SmartExtensionInfo" for all keys,
		/// not one per key.
		/// </summary>
		internal static void NotifyExtensionInfoChanged(this IExtendableEntity entity)
		{
			if (entity == null)
				throw new ArgumentNullException("entity");

			((INotifyPropertyChangedEx)entity).NotifyPropertyChanged("SmartExtensionInfo");
		}
	}
}
