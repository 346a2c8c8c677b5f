namespace StockSharp.Licensing
{
	using System;

	/// <summary>
	/// One licensed feature of a <see cref="License"/>.
	/// </summary>
	public class LicenseFeature
	{
		/// <summary>
		/// What the feature is bound to.
		/// </summary>
		public LicenseTargets Target { get; set; }

		/// <summary>
		/// The id of the machine or application it is bound to.
		/// </summary>
		public string HardwareId { get; set; }

		/// <summary>
		/// When the feature expires.
		/// </summary>
		public DateTimeOffset ExpirationDate { get; set; }

		/// <summary>
		/// What happens on expiry.
		/// </summary>
		public LicenseExpireActions ExpireAction { get; set; }

		/// <summary>
		/// The accounts the feature is for (comma or semicolon separated).
		/// </summary>
		public string Account { get; set; }
	}
}
