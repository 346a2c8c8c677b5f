namespace StockSharp.Messages
{
	using System;
	using System.Collections.Generic;

	using Ecng.Common;

	using StockSharp.Algo.Logging;
	using StockSharp.Logging;

	/// <summary>
	/// An adapter that turns messages into a source's protocol and back.
	/// </summary>
	public interface IMessageAdapter : ILogReceiver, IDisposable
	{
		/// <summary>The messages the adapter handles.</summary>
		IEnumerable<MessageTypes> SupportedMessages { get; }

		/// <summary>The generator of request ids.</summary>
		IdGenerator TransactionIdGenerator { get; }

		/// <summary>Raised for each message the adapter sends out.</summary>
		event Action<Message> NewOutMessage;

		/// <summary>Send a message into the adapter.</summary>
		void SendInMessage(Message message);

		/// <summary>The name the adapter's data is stored under.</summary>
		string StorageName { get; }
	}

	/// <summary>
	/// The base of message adapters.
	/// </summary>
	public abstract class MessageAdapter : BaseLogReceiver, IMessageAdapter
	{
		private readonly List<MessageTypes> _supportedMessages = new();

		/// <summary>
		/// Initializes a new instance of the <see cref="MessageAdapter"/>.
		/// </summary>
		protected MessageAdapter(IdGenerator transactionIdGenerator)
		{
			TransactionIdGenerator = transactionIdGenerator ?? throw new ArgumentNullException(nameof(transactionIdGenerator));
		}

		/// <inheritdoc />
		public IdGenerator TransactionIdGenerator { get; }

		/// <inheritdoc />
		public virtual string StorageName => GetType().Name.Replace(nameof(MessageAdapter), string.Empty);

		/// <inheritdoc />
		public IEnumerable<MessageTypes> SupportedMessages => _supportedMessages;

		/// <inheritdoc />
		public event Action<Message> NewOutMessage;

		/// <summary>Add a message type the adapter handles.</summary>
		public void AddSupportedMessage(MessageTypes type)
		{
			if (!_supportedMessages.Contains(type))
				_supportedMessages.Add(type);
		}

		/// <summary>Whether the adapter handles the message type.</summary>
		public bool IsMessageSupported(MessageTypes type) => _supportedMessages.Contains(type);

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

		/// <summary>Handle a message sent into the adapter.</summary>
		protected abstract void OnSendInMessage(Message message);

		/// <summary>Send a message out of the adapter.</summary>
		public virtual void SendOutMessage(Message message)
		{
			if (message == null)
				throw new ArgumentNullException(nameof(message));

			NewOutMessage?.Invoke(message);
		}

		/// <summary>Send an error out of the adapter.</summary>
		public void SendOutError(Exception error)
		{
			SendOutMessage(new ErrorMessage { Error = error });
		}

		/// <summary>Send an error out of the adapter.</summary>
		public void SendOutError(string error)
		{
			SendOutError(new InvalidOperationException(error));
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

		/// <summary>The error.</summary>
		public Exception Error { get; set; }
	}
}
