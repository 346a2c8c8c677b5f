namespace StockSharp.Messages
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// Portfolio states.
	/// </summary>
	public enum PortfolioStates
	{
		/// <summary>
		/// Trading allowed.
		/// </summary>
		Active,

		/// <summary>
		/// Trading blocked.
		/// </summary>
		Blocked,
	}

	/// <summary>
	/// A message that subscribes to data over a period.
	/// </summary>
	public interface ISubscriptionMessage
	{
		/// <summary>
		/// The start of the period, none for open.
		/// </summary>
		DateTimeOffset? From { get; set; }

		/// <summary>
		/// The end of the period, none for open.
		/// </summary>
		DateTimeOffset? To { get; set; }

		/// <summary>
		/// Subscribe (true) or unsubscribe.
		/// </summary>
		bool IsSubscribe { get; set; }

		/// <summary>
		/// The request id.
		/// </summary>
		long TransactionId { get; set; }
	}

	/// <summary>
	/// The base of subscription messages that carry only the common fields.
	/// </summary>
	public abstract class BaseSubscriptionMessage : Message, ISubscriptionMessage
	{
		/// <summary>
		/// Initializes the message.
		/// </summary>
		protected BaseSubscriptionMessage(MessageTypes type)
			: base(type)
		{
		}

		/// <inheritdoc />
		public DateTimeOffset? From { get; set; }

		/// <inheritdoc />
		public DateTimeOffset? To { get; set; }

		/// <inheritdoc />
		public bool IsSubscribe { get; set; } = true;

		/// <inheritdoc />
		public long TransactionId { get; set; }
	}

	/// <summary>
	/// A request for the list of boards.
	/// </summary>
	public class BoardLookupMessage : BaseSubscriptionMessage
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BoardLookupMessage"/>.
		/// </summary>
		public BoardLookupMessage() : base(MessageTypes.BoardLookup) { }
	}

	/// <summary>
	/// A request for the list of users.
	/// </summary>
	public class UserLookupMessage : BaseSubscriptionMessage
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UserLookupMessage"/>.
		/// </summary>
		public UserLookupMessage() : base(MessageTypes.UserLookup) { }
	}

	/// <summary>
	/// A request for the available time frames.
	/// </summary>
	public class TimeFrameLookupMessage : BaseSubscriptionMessage
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TimeFrameLookupMessage"/>.
		/// </summary>
		public TimeFrameLookupMessage() : base(MessageTypes.TimeFrameLookup) { }
	}

	/// <summary>
	/// A request for own orders and trades.
	/// </summary>
	public class OrderStatusMessage : BaseSubscriptionMessage
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="OrderStatusMessage"/>.
		/// </summary>
		public OrderStatusMessage() : base(MessageTypes.OrderStatus) { }
	}

	/// <summary>
	/// A request for the list of portfolios.
	/// </summary>
	public class PortfolioLookupMessage : BaseSubscriptionMessage
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PortfolioLookupMessage"/>.
		/// </summary>
		public PortfolioLookupMessage() : base(MessageTypes.PortfolioLookup) { }
	}

	partial class SecurityLookupMessage : ISubscriptionMessage
	{
		/// <inheritdoc />
		public DateTimeOffset? From { get; set; }

		/// <inheritdoc />
		public DateTimeOffset? To { get; set; }

		/// <inheritdoc />
		public bool IsSubscribe { get; set; } = true;
	}

	partial class MarketDataMessage : ISubscriptionMessage
	{
		/// <inheritdoc />
		public DateTimeOffset? From { get; set; }

		/// <inheritdoc />
		public DateTimeOffset? To { get; set; }

		/// <summary>
		/// The data kind with its argument.
		/// </summary>
		public DataType DataType2 { get; set; }

		/// <summary>
		/// The adapter to ask.
		/// </summary>
		public string Adapter { get; set; }

		/// <summary>
		/// The data candles are built from.
		/// </summary>
		public DataType BuildFrom { get; set; }

		/// <summary>
		/// The Level1 field candles are built from.
		/// </summary>
		public Level1Fields? BuildField { get; set; }

		/// <summary>
		/// The largest order book depth.
		/// </summary>
		public int? MaxDepth { get; set; }

		/// <summary>
		/// Whether candles are loaded, built, or both.
		/// </summary>
		public string BuildMode { get; set; }

		/// <summary>
		/// Whether <see cref="BuildOverrides"/> apply.
		/// </summary>
		public bool AllowBuildOverrides { get; set; }

		/// <summary>
		/// Settings that override the candle builder's.
		/// </summary>
		public string BuildOverrides { get; set; }

		/// <summary>
		/// Build only once the source is initialized.
		/// </summary>
		public bool BuildOnlyIfInitialized { get; set; }

		/// <summary>
		/// Whether the data come from somewhere other than orders.
		/// </summary>
		public bool NonOrdersSource { get; set; }
	}

	partial class PortfolioMessage : ISubscriptionMessage
	{
		/// <inheritdoc />
		public DateTimeOffset? From { get; set; }

		/// <inheritdoc />
		public DateTimeOffset? To { get; set; }

		/// <inheritdoc />
		public long TransactionId { get; set; }

		/// <summary>
		/// The strategy.
		/// </summary>
		public string StrategyId { get; set; }

		/// <summary>
		/// The description.
		/// </summary>
		public string Description { get; set; }

		/// <summary>
		/// The board.
		/// </summary>
		public string BoardCode { get; set; }

		/// <summary>
		/// The value at the start.
		/// </summary>
		public decimal? InitialValue { get; set; }

		/// <summary>
		/// The value at the day's start.
		/// </summary>
		public decimal? BeginValue { get; set; }

		/// <summary>
		/// The value now.
		/// </summary>
		public decimal? CurrentValue { get; set; }

		/// <summary>
		/// The currency.
		/// </summary>
		public string Currency { get; set; }

		/// <summary>
		/// The client code.
		/// </summary>
		public string ClientCode { get; set; }

		/// <summary>
		/// The depository.
		/// </summary>
		public string DepoName { get; set; }

		/// <summary>
		/// The state.
		/// </summary>
		public PortfolioStates? State { get; set; }

		/// <summary>
		/// The limit type.
		/// </summary>
		public string LimitType { get; set; }
	}

	/// <summary>
	/// A security's id in an adapter's system against its own id.
	/// </summary>
	public struct SecurityIdMapping
	{
		/// <summary>
		/// Creates the mapping.
		/// </summary>
		public SecurityIdMapping(SecurityId stockSharpId, SecurityId adapterId)
		{
			StockSharpId = stockSharpId;
			AdapterId = adapterId;
		}

		/// <summary>
		/// The own id.
		/// </summary>
		public SecurityId StockSharpId { get; set; }

		/// <summary>
		/// The adapter's id.
		/// </summary>
		public SecurityId AdapterId { get; set; }
	}

	/// <summary>
	/// A security id mapping of a storage.
	/// </summary>
	public class SecurityMappingMessage : Message
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SecurityMappingMessage"/>.
		/// </summary>
		public SecurityMappingMessage()
			: base(MessageTypes.SecurityMapping)
		{
		}

		/// <summary>
		/// The mapping.
		/// </summary>
		public SecurityIdMapping Mapping { get; set; }

		/// <summary>
		/// The name of the storage (adapter) the mapping belongs to.
		/// </summary>
		public string StorageName { get; set; }
	}

	/// <summary>
	/// One quote of an order book with its security and time.
	/// </summary>
	public class TimeQuoteChange
	{
		/// <summary>
		/// Creates the quote.
		/// </summary>
		public TimeQuoteChange(QuoteChange quote, QuoteChangeMessage message)
		{
			if (quote == null)
				throw new ArgumentNullException(nameof(quote));

			Quote = quote;
			SecurityId = message.SecurityId;
			ServerTime = message.ServerTime;
		}

		/// <summary>
		/// The security.
		/// </summary>
		public SecurityId SecurityId { get; }

		/// <summary>
		/// The book's time.
		/// </summary>
		public DateTimeOffset ServerTime { get; }

		/// <summary>
		/// The quote.
		/// </summary>
		public QuoteChange Quote { get; }

		/// <summary>
		/// The side.
		/// </summary>
		public Sides Side => Quote.Side;

		/// <summary>
		/// The price.
		/// </summary>
		public decimal Price => Quote.Price;

		/// <summary>
		/// The volume.
		/// </summary>
		public decimal Volume => Quote.Volume;
	}

	/// <summary>
	/// Helpers of order book messages.
	/// </summary>
	public static class QuoteChangeMessageHelper
	{
		/// <summary>
		/// The book's quotes, bids then asks, each with the book's security and time.
		/// </summary>
		public static IEnumerable<TimeQuoteChange> ToTimeQuotes(this QuoteChangeMessage message)
		{
			if (message == null)
				throw new ArgumentNullException(nameof(message));

			return message.Bids.Concat(message.Asks).Select(q => new TimeQuoteChange(q, message)).ToArray();
		}
	}
}
