namespace StockSharp.Messages
{
	using System;
	using System.Collections.Generic;

	using Ecng.Common;
	using Ecng.Localization;

	/// <summary>
	/// How long an order lives.
	/// </summary>
	public enum TimeInForce
	{
		/// <summary>
		/// Stays in the book.
		/// </summary>
		PutInQueue,

		/// <summary>
		/// Matches what it can, the rest is cancelled.
		/// </summary>
		CancelBalance,

		/// <summary>
		/// Matches in full or is cancelled.
		/// </summary>
		MatchOrCancel,
	}

	/// <summary>
	/// The state of a trading session.
	/// </summary>
	public enum SessionStates
	{
		/// <summary>
		/// Assigned (not started).
		/// </summary>
		Assigned,

		/// <summary>
		/// Active.
		/// </summary>
		Active,

		/// <summary>
		/// Paused.
		/// </summary>
		Paused,

		/// <summary>
		/// Force stopped.
		/// </summary>
		ForceStopped,

		/// <summary>
		/// Ended.
		/// </summary>
		Ended,
	}

	/// <summary>
	/// An entity with extra values.
	/// </summary>
	public interface IExtendableEntity
	{
		/// <summary>
		/// Extra values.
		/// </summary>
		IDictionary<object, object> ExtensionInfo { get; set; }
	}

	/// <summary>
	/// Builds order books from order-log items.
	/// </summary>
	public interface IOrderLogMarketDepthBuilder
	{
		/// <summary>
		/// The book built so far.
		/// </summary>
		QuoteChangeMessage Depth { get; }

		/// <summary>
		/// Applies an order-log item; true when the book changed.
		/// </summary>
		bool Update(ExecutionMessage item);
	}

	/// <summary>
	/// Replace an order.
	/// </summary>
	public class OrderReplaceMessage : OrderRegisterMessage
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="OrderReplaceMessage"/>.
		/// </summary>
		public OrderReplaceMessage()
			: base(MessageTypes.OrderReplace)
		{
		}

		/// <summary>
		/// The id of the order replaced.
		/// </summary>
		public long? OldOrderId { get; set; }

		/// <summary>
		/// The transaction id of the order replaced.
		/// </summary>
		public long OldTransactionId { get; set; }
	}

	/// <summary>
	/// Replace two orders at once.
	/// </summary>
	public class OrderPairReplaceMessage : Message
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="OrderPairReplaceMessage"/>.
		/// </summary>
		public OrderPairReplaceMessage()
			: base(MessageTypes.OrderPairReplace)
		{
		}

		/// <summary>
		/// The first replace.
		/// </summary>
		public OrderReplaceMessage Message1 { get; set; }

		/// <summary>
		/// The second replace.
		/// </summary>
		public OrderReplaceMessage Message2 { get; set; }
	}

	/// <summary>
	/// Cancel a group of orders.
	/// </summary>
	public class OrderGroupCancelMessage : Message
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="OrderGroupCancelMessage"/>.
		/// </summary>
		public OrderGroupCancelMessage()
			: base(MessageTypes.OrderGroupCancel)
		{
		}

		/// <summary>
		/// The request id.
		/// </summary>
		public long TransactionId { get; set; }

		/// <summary>
		/// The security, or empty for all.
		/// </summary>
		public SecurityId SecurityId { get; set; }

		/// <summary>
		/// The security type.
		/// </summary>
		public SecurityTypes? SecurityType { get; set; }

		/// <summary>
		/// The portfolio.
		/// </summary>
		public string PortfolioName { get; set; }

		/// <summary>
		/// The side, or null for both.
		/// </summary>
		public Sides? Side { get; set; }

		/// <summary>
		/// The broker code.
		/// </summary>
		public string BrokerCode { get; set; }
	}

	/// <summary>
	/// The state of a board's session.
	/// </summary>
	public class SessionMessage : Message
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SessionMessage"/>.
		/// </summary>
		public SessionMessage()
			: base(MessageTypes.Session)
		{
		}

		/// <summary>
		/// The board.
		/// </summary>
		public string BoardCode { get; set; }

		/// <summary>
		/// The state.
		/// </summary>
		public SessionStates State { get; set; }
	}

	/// <summary>
	/// The platform an adapter runs on.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class TargetPlatformAttribute : Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TargetPlatformAttribute"/>.
		/// </summary>
		public TargetPlatformAttribute(Languages preferLanguage, Platforms platform)
		{
			PreferLanguage = preferLanguage;
			Platform = platform;
		}

		/// <summary>
		/// The language.
		/// </summary>
		public Languages PreferLanguage { get; }

		/// <summary>
		/// The platform.
		/// </summary>
		public Platforms Platform { get; }
	}

	/// <summary>
	/// The documentation page of a type.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class DocAttribute : Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DocAttribute"/>.
		/// </summary>
		public DocAttribute(string docUrl)
		{
			DocUrl = docUrl;
		}

		/// <summary>
		/// The page.
		/// </summary>
		public string DocUrl { get; }
	}
}
