namespace StockSharp.Localization
{
	/// <summary>
	/// The texts of messages. Their translations are not in the repository: each returns its own key name.
	/// </summary>
	public static partial class LocalizedStrings
	{
		/// <summary>
		/// No licence was found.
		/// </summary>
		public static string CannotGetLicense => nameof(CannotGetLicense);

		/// <summary>
		/// The licence's signature is wrong (licence id).
		/// </summary>
		public static string LicenseWrong => nameof(LicenseWrong);

		/// <summary>
		/// The licence does not hold the feature (licence id, feature).
		/// </summary>
		public static string LicenseNotSupport => nameof(LicenseNotSupport);

		/// <summary>
		/// The licence is bound to another id (licence id, expected, actual).
		/// </summary>
		public static string LicenseWrongHID => nameof(LicenseWrongHID);

		/// <summary>
		/// The licence has expired (text, date, site).
		/// </summary>
		public static string LicenseExpired => nameof(LicenseExpired);

		/// <summary>
		/// The candle token is not registered.
		/// </summary>
		public static string Str2156 => nameof(Str2156);

		/// <summary>
		/// The candles are already registered.
		/// </summary>
		public static string Str2157 => nameof(Str2157);

		/// <summary>
		/// No factory builds the candle type (type).
		/// </summary>
		public static string Str2158Params => nameof(Str2158Params);

		/// <summary>
		/// The token has no factory (type).
		/// </summary>
		public static string Str2159Params => nameof(Str2159Params);

		/// <summary>
		/// The factory returned no candle.
		/// </summary>
		public static string Str2160 => nameof(Str2160);
	}
}
