namespace StockSharp.Algo
{
	using System;

	using StockSharp.Messages;

	/// <summary>
	/// A subscription: its message and the kind of data it brings.
	/// </summary>
	public class Subscription
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Subscription"/>.
		/// </summary>
		/// <param name="subscriptionMessage">The message that subscribes.</param>
		/// <param name="security">The security the data are of, if any; its id goes into a market-data message.</param>
		public Subscription(ISubscriptionMessage subscriptionMessage, SecurityMessage security)
		{
			if (subscriptionMessage == null)
				throw new ArgumentNullException(nameof(subscriptionMessage));

			SubscriptionMessage = subscriptionMessage;

			if (security != null && subscriptionMessage is MarketDataMessage md)
				md.SecurityId = security.SecurityId;
		}

		/// <summary>
		/// The message that subscribes.
		/// </summary>
		public ISubscriptionMessage SubscriptionMessage { get; }

		/// <summary>
		/// The kind of data the subscription brings.
		/// </summary>
		public DataType DataType => SubscriptionMessage switch
		{
			MarketDataMessage md => md.DataType2,
			SecurityLookupMessage => DataType.Securities,
			BoardLookupMessage => DataType.Board,
			UserLookupMessage => DataType.Users,
			TimeFrameLookupMessage => DataType.TimeFrames,
			OrderStatusMessage => DataType.Transactions,
			PortfolioLookupMessage or PortfolioMessage => DataType.PositionChanges,
			_ => throw new ArgumentOutOfRangeException(nameof(SubscriptionMessage), SubscriptionMessage.GetType(), null),
		};

		/// <inheritdoc />
		public override string ToString() => $"{DataType} {SubscriptionMessage.TransactionId}";
	}

	/// <summary>
	/// The services registered for the whole process.
	/// </summary>
	public static class ServicesRegistry
	{
		/// <summary>
		/// The cache of storage drives; null until one is registered with ConfigManager.RegisterService.
		/// </summary>
		public static Storages.DriveCache DriveCache => Ecng.Configuration.ConfigManager.TryGetService<Storages.DriveCache>();
	}
}
