namespace StockSharp.Messages
{
	using System;

	/// <summary>
	/// A security's description.
	/// </summary>
	public class SecurityMessage : Message, IExtendableEntity
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SecurityMessage"/>.
		/// </summary>
		public SecurityMessage()
			: base(MessageTypes.Security)
		{
		}

		/// <summary>
		/// The id.
		/// </summary>
		public SecurityId SecurityId { get; set; }

		/// <summary>
		/// The name.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// The short name.
		/// </summary>
		public string ShortName { get; set; }

		/// <summary>
		/// The number of decimals of the price.
		/// </summary>
		public int? Decimals { get; set; }

		/// <summary>
		/// The lot size.
		/// </summary>
		public decimal? Multiplier { get; set; }

		/// <inheritdoc />
		public System.Collections.Generic.IDictionary<object, object> ExtensionInfo { get; set; }

		/// <summary>
		/// The type.
		/// </summary>
		public SecurityTypes? SecurityType { get; set; }

		/// <summary>
		/// The price step.
		/// </summary>
		public decimal? PriceStep { get; set; }

		/// <summary>
		/// The price of one price step.
		/// </summary>
		public decimal? StepPrice { get; set; }

		/// <summary>
		/// The expiry date.
		/// </summary>
		public DateTimeOffset? ExpiryDate { get; set; }

		/// <summary>
		/// The option strike.
		/// </summary>
		public decimal? Strike { get; set; }

		/// <summary>
		/// The option type.
		/// </summary>
		public OptionTypes? OptionType { get; set; }

		/// <summary>
		/// The id of the underlying security.
		/// </summary>
		public string UnderlyingSecurityCode { get; set; }

		/// <summary>
		/// The original request's id.
		/// </summary>
		public long OriginalTransactionId { get; set; }
	}

	/// <summary>
	/// A request for the list of securities.
	/// </summary>
	public partial class SecurityLookupMessage : Message
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SecurityLookupMessage"/>.
		/// </summary>
		public SecurityLookupMessage()
			: base(MessageTypes.SecurityLookup)
		{
		}

		/// <summary>
		/// The request id.
		/// </summary>
		public long TransactionId { get; set; }
	}
}
