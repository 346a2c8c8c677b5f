/*
 * Lets the user pick or edit a subscription message in a DevExpress property grid and hands back a
 * Subscription once the dialog is confirmed. A nested editor object is the grid's selected object:
 * given an existing subscription, its message type is locked; given none, the user picks a type
 * and a fresh message is created. The select button checks the message and sets DialogResult. The
 * Closing handler cancels any close while the editor holds a subscription, unless the select
 * button started it.
 */
namespace StockSharp.Xaml
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows;
	using System.ComponentModel;
	using System.ComponentModel.DataAnnotations;

	using DevExpress.Xpf.PropertyGrid;
	using DevExpress.Data.Filtering;

	using Ecng.Common;
	using Ecng.ComponentModel;
	using Ecng.Reflection;
	using Ecng.Xaml;

	using StockSharp.Algo;
	using StockSharp.Messages;
	using StockSharp.Localization;

	/// <summary>
	/// Window for subscription creation.
	/// </summary>
	public partial class SubscriptionCreateWindow
	{
		/// <summary>
		/// Holds an optional subscription and its message. Once a subscription exists, either
		/// passed in or built by BuildSubscription, the message type can no longer change.
		/// </summary>
		private sealed class SubscriptionEditor : NotifiableObject
		{
			private sealed class MessageTypeSource : ItemsSourceBase<Type>
			{
				/// <summary>
				/// The message types offered for a new subscription. Contains compares exact types,
				/// so a subclass of a listed type is rejected by the constructor.
				/// </summary>
				private static readonly Type[] _types = new[]
				{
					typeof(SecurityLookupMessage),
					typeof(BoardLookupMessage),
					typeof(UserLookupMessage),
					typeof(TimeFrameLookupMessage),
					typeof(MarketDataMessage),
					typeof(OrderStatusMessage),
					typeof(PortfolioLookupMessage),
					typeof(PortfolioMessage),
				};

				protected override IEnumerable<Type> GetValues()
					=> _types;

				public static bool Contains(Type type)
					=> _types.Contains(type);
			}

			private Subscription _subscription;
			private ISubscriptionMessage _message;
			private Type _type;

			public SubscriptionEditor(Subscription subscription)
			{
				_subscription = subscription;

				_message = _subscription?.SubscriptionMessage;

				// A null subscription leaves both the message and the type null, so the grid
				// starts empty.
				if (subscription is not null)
				{
					if (!MessageTypeSource.Contains(_message?.GetType()))
						throw new NotSupportedException(LocalizedStrings.Str2021Params.Put(_message?.GetType().FullName));
				}

				_type = _message?.GetType();
			}

			public bool HasNoSubscription() => _subscription is null;

			/// <summary>
			/// Message type.
			/// </summary>
			[Display(
				ResourceType = typeof(LocalizedStrings),
				Name = nameof(LocalizedStrings.Type),
				GroupName = nameof(LocalizedStrings.General),
				Order = 0)]
			[ItemsSource(typeof(MessageTypeSource))]
			public Type MessageType
			{
				get => _type;
				set
				{
					// Assigning null while the type is still null returns here without throwing.
					if (_type == value)
						return;

					if (!HasNoSubscription())
						throw new InvalidOperationException();

					_type = value ?? throw new ArgumentNullException(nameof(value));

					NotifyChanged(nameof(MessageType));
					// Creates a new instance of the chosen type, which discards any edits made to
					// the previous message.
					Message = (ISubscriptionMessage)MessageType.CreateInstance();
				}
			}

			/// <summary>
			/// Subscription parameters.
			/// </summary>
			[Display(Order = 1)]
			[TypeConverter(typeof(ExpandableObjectConverter))]
			public ISubscriptionMessage Message
			{
				get => _message;
				private set
				{
					if (_message == value)
						return;

					_message = value;
					NotifyChanged(nameof(Message));
				}
			}

			public Subscription BuildSubscription()
			{
				// The first call with a message creates the Subscription and caches it, and later
				// calls return that same object. After this, HasNoSubscription is false, which
				// blocks type changes and plain closing.
				return Message is null ? null : _subscription ?? (_subscription = new Subscription(Message, (SecurityMessage)null));
			}
		}

		private bool _closing;

		/// <summary>
		/// Initialize <see cref="SubscriptionCreateWindow"/>.
		/// </summary>
		public SubscriptionCreateWindow()
		{
			InitializeComponent();
			Subscription = null;

			IEnumerable<string> fields = new[]
			{
				nameof(SubscriptionEditor.MessageType),
				nameof(SubscriptionEditor.Message),
			};

			// Message sub-properties get the "Message." prefix so they match the grid's row paths.
			fields = fields.Concat(new[]
			{
				nameof(MarketDataMessage.SecurityId),
				nameof(MarketDataMessage.Adapter),
				nameof(MarketDataMessage.BuildFrom),
				nameof(MarketDataMessage.BuildField),
				nameof(MarketDataMessage.MaxDepth),
				nameof(MarketDataMessage.BuildMode),
				nameof(MarketDataMessage.AllowBuildOverrides),
				nameof(MarketDataMessage.BuildOverrides),
				nameof(MarketDataMessage.TransactionId),
				nameof(MarketDataMessage.OriginalTransactionId),
				nameof(MarketDataMessage.DataType2),
				nameof(MarketDataMessage.BuildOnlyIfInitialized),
				nameof(MarketDataMessage.NonOrdersSource),
				nameof(PortfolioMessage.PortfolioName),
				nameof(PortfolioMessage.StrategyId),
				nameof(PortfolioMessage.Description),
				nameof(PortfolioMessage.BoardCode),
				nameof(PortfolioMessage.InitialValue),
				nameof(PortfolioMessage.BeginValue),
				nameof(PortfolioMessage.CurrentValue),
				nameof(PortfolioMessage.Currency),
				nameof(PortfolioMessage.ClientCode),
				nameof(PortfolioMessage.DepoName),
				nameof(PortfolioMessage.State),
				nameof(PortfolioMessage.LimitType)
			}.Select(d => nameof(SubscriptionEditor.Message) + "." + d));

			// Produces a criteria like "StartsWith([Path], 'MessageType') Or StartsWith([Path],
			// 'Message.SecurityId') Or …".
			var filter = CriteriaOperator.Parse(fields.Select(d => $"StartsWith([Path], '{d}')").Join(" Or "));

			propertyGrid.FilterCriteria = filter;
			propertyGrid.FilterMode = PropertyGridFilterMode.Highlight | PropertyGridFilterMode.Fast | PropertyGridFilterMode.ExpandCollapseNodes;

			Closing += (_, e) =>
			{
				// A close goes through if the select button started it or the editor has no
				// subscription. Reading the Subscription property builds one, and after that a
				// plain close is cancelled with this prompt.
				if (_closing || (SubscriptionMessageWrapper()?.HasNoSubscription() ?? false))
					return;

				ShowEror(LocalizedStrings.CloseSubscriptionWindowPrompt);
				e.Cancel = true;
			};
		}

		private SubscriptionEditor SubscriptionMessageWrapper() => propertyGrid.SelectedObject as SubscriptionEditor;

		/// <summary>
		/// Subscription.
		/// </summary>
		public Subscription Subscription
		{
			get => SubscriptionMessageWrapper()?.BuildSubscription();
			set => propertyGrid.SelectedObject = new SubscriptionEditor(value);
		}

		private void ShowEror(string msg)
		{
			new MessageBoxBuilder()
				.Text(msg)
				.Error()
				.Owner(this)
				.Show();
		}

		private void SelectButton_Click(object sender, RoutedEventArgs e)
		{
			var subscriptionWrapper = SubscriptionMessageWrapper();

			if (subscriptionWrapper is null)
				return;

			// A null message means no type was chosen. Market data needs a security id, and a
			// candle data type also needs its argument. A portfolio needs a name.
			switch (subscriptionWrapper.Message)
			{
				case null:
					ShowEror(LocalizedStrings.NotInitializedParams.Put(LocalizedStrings.Type));
					return;
				case MarketDataMessage marketData:
				{
					if (marketData.SecurityId.IsDefault())
					{
						ShowEror(LocalizedStrings.Str3252);
						return;
					}

					if (marketData.DataType2.IsCandles && marketData.DataType2.Arg is null)
					{
						ShowEror(LocalizedStrings.EmptyCandleArg);
						return;
					}

					break;
				}
				case PortfolioMessage portfolio when portfolio.PortfolioName.IsEmpty():
					ShowEror(LocalizedStrings.Str1381);
					return;
			}

			var from = subscriptionWrapper.Message.From;
			var to = subscriptionWrapper.Message.To;

			// The range is checked only when both bounds are set. For example, a From later than
			// To is rejected.
			if (from != null && to != null && from > to)
			{
				ShowEror(LocalizedStrings.Str1119Params.Put(subscriptionWrapper.Message.From, subscriptionWrapper.Message.To));
				return;
			}

			// This must be set before DialogResult. Setting DialogResult closes the window, which
			// raises Closing, and without this flag that handler would cancel the close.
			_closing = true;
			DialogResult = true;
		}

		private void PropertyGrid_CustomExpand(object sender, CustomExpandEventArgs e)
		{
			if (!e.IsInitializing)
				return;

			// The level is the number of dots in the path, and rows are only auto-expanded on the
			// first layout. "Message.SecurityId" has level 1 and opens, while "Message.X.Y" has
			// level 2 and stays collapsed.
			var level = e.Row.FullPath.Count(ch => ch is '.');
			e.IsExpanded = level < 2;
		}
	}
}
