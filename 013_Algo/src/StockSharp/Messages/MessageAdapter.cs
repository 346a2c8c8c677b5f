namespace StockSharp.Messages
{
	using System;
	using System.Collections.Generic;

	using Ecng.Common;
	using Ecng.Serialization;

	using StockSharp.Algo.Logging;
	using StockSharp.Logging;

	/// <summary>
	/// An adapter that turns messages into a source's protocol and back.
	/// </summary>
	public interface IMessageAdapter : ILogReceiver, IDisposable
	{
		/// <summary>
		/// The messages the adapter handles.
		/// </summary>
		IEnumerable<MessageTypes> SupportedMessages { get; }

		/// <summary>
		/// The generator of request ids.
		/// </summary>
		IdGenerator TransactionIdGenerator { get; }

		/// <summary>
		/// Raised for each message the adapter sends out.
		/// </summary>
		event Action<Message> NewOutMessage;

		/// <summary>
		/// Send a message into the adapter.
		/// </summary>
		void SendInMessage(Message message);

		/// <summary>
		/// The name the adapter's data is stored under.
		/// </summary>
		string StorageName { get; }
	}

	/// <summary>
	/// The base of message adapters.
	/// </summary>
	public abstract class MessageAdapter : BaseLogReceiver, IMessageAdapter
	{
		private readonly List<MessageTypes> _supportedMessages = new List<MessageTypes>();

		/// <summary>
		/// Initializes a new instance of the <see cref="MessageAdapter"/>.
		/// </summary>
		protected MessageAdapter(IdGenerator transactionIdGenerator)
		{
			if (transactionIdGenerator == null)
				throw new ArgumentNullException(nameof(transactionIdGenerator));

			TransactionIdGenerator = transactionIdGenerator;
		}

		/// <inheritdoc />
		public IdGenerator TransactionIdGenerator { get; }

		/// <inheritdoc />
		public virtual string StorageName => GetType().Name.Replace(nameof(MessageAdapter), string.Empty);

		/// <inheritdoc />
		public IEnumerable<MessageTypes> SupportedMessages => _supportedMessages;

		/// <inheritdoc />
		public event Action<Message> NewOutMessage;

		/// <summary>
		/// Add a message type the adapter handles.
		/// </summary>
		public void AddSupportedMessage(MessageTypes type)
		{
			if (!_supportedMessages.Contains(type))
				_supportedMessages.Add(type);
		}

		/// <summary>
		/// Whether the adapter handles the message type.
		/// </summary>
		public bool IsMessageSupported(MessageTypes type) => _supportedMessages.Contains(type);

		/// <summary>
		/// Stop handling a message type.
		/// </summary>
		public void RemoveSupportedMessage(MessageTypes type) => _supportedMessages.Remove(type);

		/// <summary>
		/// Handle the order and portfolio messages.
		/// </summary>
		public void AddTransactionalSupport()
		{
			AddSupportedMessage(MessageTypes.OrderRegister);
			AddSupportedMessage(MessageTypes.OrderReplace);
			AddSupportedMessage(MessageTypes.OrderPairReplace);
			AddSupportedMessage(MessageTypes.OrderCancel);
			AddSupportedMessage(MessageTypes.OrderGroupCancel);
			AddSupportedMessage(MessageTypes.OrderStatus);
			AddSupportedMessage(MessageTypes.PortfolioLookup);
		}

		/// <summary>
		/// Whether the settings let the adapter work.
		/// </summary>
		public virtual bool IsValid => true;

		/// <summary>
		/// Whether the connection still works.
		/// </summary>
		public virtual bool IsConnectionAlive() => true;

		/// <summary>
		/// How long a lookup may take.
		/// </summary>
		public TimeSpan LookupTimeOut { get; set; }

		/// <summary>
		/// The current time of the adapter.
		/// </summary>
		public DateTimeOffset CurrentTime => DateTimeOffset.Now;

		/// <summary>
		/// Load the settings.
		/// </summary>
		public virtual void Load(SettingsStorage storage)
		{
		}

		/// <summary>
		/// Save the settings.
		/// </summary>
		public virtual void Save(SettingsStorage storage)
		{
		}

		/// <summary>
		/// A builder of the security's order book from its orders log.
		/// </summary>
		public virtual IOrderLogMarketDepthBuilder CreateOrderLogMarketDepthBuilder(SecurityId securityId)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// A change of the portfolio's values.
		/// </summary>
		public PortfolioChangeMessage CreatePortfolioChangeMessage(string portfolioName)
		{
			return new PortfolioChangeMessage { PortfolioName = portfolioName, ServerTime = CurrentTime };
		}

		/// <summary>
		/// A change of the position of the security in the portfolio.
		/// </summary>
		public PositionChangeMessage CreatePositionChangeMessage(string portfolioName, SecurityId securityId)
		{
			return new PositionChangeMessage { PortfolioName = portfolioName, SecurityId = securityId, ServerTime = CurrentTime };
		}

		/// <inheritdoc />
		public void SendInMessage(Message message)
		{
			if (message == null)
				throw new ArgumentNullException(nameof(message));

			try
			{
				OnSendInMessage(message);
			}
			catch (Exception ex)
			{
				this.AddErrorLog(ex);

				switch (message)
				{
					case ConnectMessage:
						SendOutMessage(new ConnectMessage { Error = ex });
						break;
					case MarketDataMessage md:
						SendOutMessage(new MarketDataMessage { SecurityId = md.SecurityId, DataType = md.DataType, OriginalTransactionId = md.TransactionId, Error = ex });
						break;
					case OrderRegisterMessage reg:
						SendOutMessage(new ExecutionMessage { ExecutionType = ExecutionTypes.Order, SecurityId = reg.SecurityId, OriginalTransactionId = reg.TransactionId, OrderState = OrderStates.Failed, Error = ex, ServerTime = DateTimeOffset.Now });
						break;
					default:
						SendOutError(ex);
						break;
				}
			}
		}

		/// <summary>
		/// Handle a message sent into the adapter.
		/// </summary>
		protected abstract void OnSendInMessage(Message message);

		/// <summary>
		/// Send a message out of the adapter.
		/// </summary>
		public virtual void SendOutMessage(Message message)
		{
			if (message == null)
				throw new ArgumentNullException(nameof(message));

			NewOutMessage?.Invoke(message);
		}

		/// <summary>
		/// Send an error out of the adapter.
		/// </summary>
		public void SendOutError(Exception error)
		{
			SendOutMessage(new ErrorMessage { Error = error });
		}

		/// <summary>
		/// Send an error out of the adapter.
		/// </summary>
		public void SendOutError(string error)
		{
			SendOutError(new InvalidOperationException(error));
		}

		/// <summary>
		/// Answer a market-data request with the type not handled.
		/// </summary>
		public void SendOutMarketDataNotSupported(long transactionId)
		{
			SendOutMessage(new MarketDataMessage { OriginalTransactionId = transactionId, Error = new NotSupportedException() });
		}

		/// <summary>
		/// Send out a security known only by its id.
		/// </summary>
		public void SendOutSecurityMessage(SecurityId securityId)
		{
			SendOutMessage(new SecurityMessage { SecurityId = securityId });
		}
	}

	/// <summary>
	/// An error that belongs to no request.
	/// </summary>
	public class ErrorMessage : Message
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ErrorMessage"/>.
		/// </summary>
		public ErrorMessage()
			: base(MessageTypes.Error)
		{
		}

		/// <summary>
		/// The error.
		/// </summary>
		public Exception Error { get; set; }
	}
}
