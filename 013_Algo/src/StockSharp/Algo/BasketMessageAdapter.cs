namespace StockSharp.Algo
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Ecng.Collections;
	using Ecng.Common;

	using StockSharp.Messages;

	/// <summary>
	/// An adapter that hands messages on to its inner adapters: connection messages to all of them,
	/// the others to those that handle the message type. It is connected when all are connected.
	/// </summary>
	public class BasketMessageAdapter : MessageAdapter
	{
		private readonly HashSet<IMessageAdapter> _connected = new HashSet<IMessageAdapter>();

		/// <summary>
		/// Initializes a new instance of the <see cref="BasketMessageAdapter"/>.
		/// </summary>
		public BasketMessageAdapter(IdGenerator transactionIdGenerator)
			: base(transactionIdGenerator)
		{
			InnerAdapters.Added += a => a.NewOutMessage += m => OnInnerMessage(a, m);
		}

		/// <summary>
		/// The inner adapters.
		/// </summary>
		public INotifyList<IMessageAdapter> InnerAdapters { get; } = new NotifyList<IMessageAdapter>();

		private void OnInnerMessage(IMessageAdapter adapter, Message message)
		{
			switch (message)
			{
				case ConnectMessage connect:
				{
					if (connect.Error != null)
						break;

					lock (_connected)
					{
						_connected.Add(adapter);

						if (_connected.Count < InnerAdapters.Count)
							return;
					}

					break;
				}

				case DisconnectMessage:
				{
					lock (_connected)
					{
						if (!_connected.Remove(adapter) || _connected.Count > 0)
							return;
					}

					break;
				}
			}

			SendOutMessage(message);
		}

		/// <inheritdoc />
		protected override void OnSendInMessage(Message message)
		{
			IEnumerable<IMessageAdapter> adapters = InnerAdapters;

			switch (message.Type)
			{
				case MessageTypes.Connect:
				{
					lock (_connected)
						_connected.Clear();

					if (InnerAdapters.Count == 0)
					{
						SendOutMessage(new ConnectMessage());
						return;
					}

					break;
				}

				case MessageTypes.Disconnect:
				{
					lock (_connected)
					{
						if (_connected.Count == 0)
						{
							SendOutMessage(new DisconnectMessage());
							return;
						}

						adapters = _connected.ToArray();
					}

					break;
				}

				case MessageTypes.Reset:
					break;

				default:
				{
					adapters = InnerAdapters.Where(a => a.SupportedMessages.Contains(message.Type)).ToArray();

					if (!adapters.Any())
						throw new NotSupportedException($"No adapter handles the message {message.Type}.");

					break;
				}
			}

			foreach (var adapter in adapters)
				adapter.SendInMessage(message);
		}

		/// <inheritdoc />
		protected override void DisposeManaged()
		{
			foreach (var adapter in InnerAdapters)
				adapter.Dispose();

			base.DisposeManaged();
		}
	}
}
