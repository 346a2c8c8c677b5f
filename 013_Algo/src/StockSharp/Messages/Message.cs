namespace StockSharp.Messages
{
	using System;

	/// <summary>
	/// Message types.
	/// </summary>
	public enum MessageTypes
	{
		/// <summary>
		/// <see cref="ResetMessage"/>.
		/// </summary>
		Reset,

		/// <summary>
		/// <see cref="ConnectMessage"/>.
		/// </summary>
		Connect,

		/// <summary>
		/// <see cref="DisconnectMessage"/>.
		/// </summary>
		Disconnect,

		/// <summary>
		/// Time.
		/// </summary>
		Time,

		/// <summary>
		/// <see cref="SecurityLookupMessage"/>.
		/// </summary>
		SecurityLookup,

		/// <summary>
		/// <see cref="SecurityMessage"/>.
		/// </summary>
		Security,

		/// <summary>
		/// <see cref="MarketDataMessage"/>.
		/// </summary>
		MarketData,

		/// <summary>
		/// <see cref="Level1ChangeMessage"/>.
		/// </summary>
		Level1Change,

		/// <summary>
		/// <see cref="QuoteChangeMessage"/>.
		/// </summary>
		QuoteChange,

		/// <summary>
		/// <see cref="ExecutionMessage"/>.
		/// </summary>
		Execution,

		/// <summary>
		/// <see cref="PortfolioMessage"/>.
		/// </summary>
		Portfolio,

		/// <summary>
		/// Portfolio lookup.
		/// </summary>
		PortfolioLookup,

		/// <summary>
		/// <see cref="PortfolioChangeMessage"/>.
		/// </summary>
		PortfolioChange,

		/// <summary>
		/// <see cref="OrderRegisterMessage"/>.
		/// </summary>
		OrderRegister,

		/// <summary>
		/// Order replace.
		/// </summary>
		OrderReplace,

		/// <summary>
		/// Order pair replace.
		/// </summary>
		OrderPairReplace,

		/// <summary>
		/// <see cref="OrderCancelMessage"/>.
		/// </summary>
		OrderCancel,

		/// <summary>
		/// Order group cancel.
		/// </summary>
		OrderGroupCancel,

		/// <summary>
		/// Order status.
		/// </summary>
		OrderStatus,

		/// <summary>
		/// <see cref="CandleMessage"/>.
		/// </summary>
		Candle,

		/// <summary>
		/// <see cref="ErrorMessage"/>.
		/// </summary>
		Error,

		/// <summary>
		/// <see cref="SessionMessage"/>.
		/// </summary>
		Session,

		/// <summary>
		/// <see cref="PositionChangeMessage"/>.
		/// </summary>
		PositionChange,

		/// <summary>
		/// <see cref="PositionMessage"/>.
		/// </summary>
		Position,

		/// <summary>
		/// <see cref="BoardLookupMessage"/>.
		/// </summary>
		BoardLookup,

		/// <summary>
		/// <see cref="UserLookupMessage"/>.
		/// </summary>
		UserLookup,

		/// <summary>
		/// <see cref="TimeFrameLookupMessage"/>.
		/// </summary>
		TimeFrameLookup,

		/// <summary>
		/// <see cref="SecurityMappingMessage"/>.
		/// </summary>
		SecurityMapping,
	}

	/// <summary>
	/// A message between a connector and its adapters.
	/// </summary>
	public abstract class Message : ICloneable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Message"/>.
		/// </summary>
		protected Message(MessageTypes type)
		{
			Type = type;
		}

		/// <summary>
		/// The message type.
		/// </summary>
		public MessageTypes Type { get; }

		/// <summary>
		/// When the message was made on this machine.
		/// </summary>
		public DateTimeOffset LocalTime { get; set; } = DateTimeOffset.Now;

		/// <summary>
		/// A copy of the message.
		/// </summary>
		public virtual Message Clone() => (Message)MemberwiseClone();

		object ICloneable.Clone() => Clone();

		/// <inheritdoc />
		public override string ToString() => Type.ToString();
	}

	/// <summary>
	/// A message about the connection; <see cref="Error"/> is set when it failed.
	/// </summary>
	public abstract class BaseConnectionMessage : Message
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BaseConnectionMessage"/>.
		/// </summary>
		protected BaseConnectionMessage(MessageTypes type)
			: base(type)
		{
		}

		/// <summary>
		/// The error, or null.
		/// </summary>
		public Exception Error { get; set; }
	}

	/// <summary>
	/// Connect (in), connected or failed (out).
	/// </summary>
	public class ConnectMessage : BaseConnectionMessage
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ConnectMessage"/>.
		/// </summary>
		public ConnectMessage()
			: base(MessageTypes.Connect)
		{
		}
	}

	/// <summary>
	/// Disconnect (in), disconnected (out).
	/// </summary>
	public class DisconnectMessage : BaseConnectionMessage
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DisconnectMessage"/>.
		/// </summary>
		public DisconnectMessage()
			: base(MessageTypes.Disconnect)
		{
		}
	}

	/// <summary>
	/// Reset the adapter's state.
	/// </summary>
	public class ResetMessage : Message
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ResetMessage"/>.
		/// </summary>
		public ResetMessage()
			: base(MessageTypes.Reset)
		{
		}
	}

	/// <summary>
	/// The market time has moved (out).
	/// </summary>
	public class TimeMessage : Message
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TimeMessage"/>.
		/// </summary>
		public TimeMessage()
			: base(MessageTypes.Time)
		{
		}

		/// <summary>
		/// The server time.
		/// </summary>
		public DateTimeOffset ServerTime { get; set; }

		/// <summary>
		/// The request id.
		/// </summary>
		public string TransactionId { get; set; }
	}
}
