namespace StockSharp.Xaml
{
	using System;

	using Ecng.Collections;
	using Ecng.ComponentModel;
	using Ecng.Localization;

	using DevExpress.Mvvm;

	using StockSharp.Algo;
	using StockSharp.Messages;
	using StockSharp.Logging;
	using StockSharp.Localization;

	/// <summary>
	/// Subscription extended info.
	/// </summary>
	public class SubscriptionInfo : BindableBase
	{
		private readonly SessionInfo _session;
		private readonly Subscription _subscription;

		/// <summary>
		/// Initializes a new instance of the <see cref="SubscriptionInfo"/>.
		/// </summary>
		public SubscriptionInfo(SessionInfo session, Subscription subscription)
		{
			// Both references are required and fixed for the life of the record; the counters
			// below start at their defaults, zero or null.
			_session = session ?? throw new ArgumentNullException(nameof(session));
			_subscription = subscription ?? throw new ArgumentNullException(nameof(subscription));
		}

		/// <summary>
		/// Session info.
		/// </summary>
		public SessionInfo Session => _session;

		/// <summary>
		/// Subscription.
		/// </summary>
		public Subscription Subscription => _subscription;

		/// <summary>
		/// Data type.
		/// </summary>
		public string DataType => Subscription.DataType.Arg is TimeSpan ? Subscription.DataType.ToReadableString() : Subscription.DataType.ToString();

		/// <summary>
		/// Messages count.
		/// </summary>
		public long MessagesCount
		{
			// Values live in the BindableBase store, so each set raises PropertyChanged for bound
			// monitoring views.
			get => GetValue<long>(nameof(MessagesCount));
			set => SetValue(value, nameof(MessagesCount));
		}

		/// <summary>
		/// Time of last message.
		/// </summary>
		public DateTimeOffset? LastMessageTime
		{
			get => GetValue<DateTimeOffset?>(nameof(LastMessageTime));
			set => SetValue(value, nameof(LastMessageTime));
		}

		/// <summary>
		/// Errors count.
		/// </summary>
		public int ErrorCount
		{
			get => GetValue<int>(nameof(ErrorCount));
			set => SetValue(value, nameof(ErrorCount));
		}

		/// <summary>
		/// Read bytes.
		/// </summary>
		public long BytesReceived
		{
			get => GetValue<long>(nameof(BytesReceived));
			set => SetValue(value, nameof(BytesReceived));
		}

		/// <summary>
		/// Sent bytes.
		/// </summary>
		public long BytesSent
		{
			get => GetValue<long>(nameof(BytesSent));
			set => SetValue(value, nameof(BytesSent));
		}

		/// <summary>
		/// Refresh the state <see cref="Subscription"/>.
		/// </summary>
		public void RefreshSubscription()
		{
			RaisePropertyChanged(nameof(Subscription));
		}
	}
}
