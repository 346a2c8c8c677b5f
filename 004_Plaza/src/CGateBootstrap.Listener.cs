using System;
using System.Linq;
using System.Runtime.InteropServices;

using StockSharp.Plaza;

internal sealed partial class CGateBootstrap
{
	private sealed partial class PlazaListener
	{
		/// <summary>
		/// Turns a message of the library into its <see cref="PlazaMessage"/> and hands it to the
		/// handlers at once; kinds without a message class are skipped.
		/// </summary>
		private uint ProcessCallback(IntPtr connection, IntPtr listener, IntPtr message, IntPtr data)
		{
			var msg = Marshal.PtrToStructure<CGateNativeMessage>(message);
			PlazaMessage result;

			switch ((MessageType)msg.Type)
			{
				case MessageType.MsgOpen:
					result = new OpenMessage();
					break;
				case MessageType.MsgClose:
					result = new CloseMessage(null);
					break;
				case MessageType.MsgTime:
					result = new TimeMessage2(msg.Value);
					break;
				case MessageType.MsgData:
					result = new DataMessage(Marshal.PtrToStringAnsi(msg.Name), GetTableSet(), msg.Data, (uint)msg.Value);
					break;
				case MessageType.MsgStreamData:
				{
					var tables = GetTableSet().GetTables();
					var name = tables.Keys.ElementAt((int)msg.Index);
					result = new StreamDataMessage(name, tables[name], msg.Data);
					break;
				}
				case MessageType.MsgTnBegin:
					result = new TnBeginMessage();
					break;
				case MessageType.MsgTnCommit:
					result = new CommitMessage();
					break;
				case MessageType.MsgP2MQTimeout:
					result = new TimeoutMessage((uint)msg.Value);
					break;
				case MessageType.MsgP2ReplLifeNum:
					result = new LifeNumMessage((uint)msg.Value);
					break;
				case MessageType.MsgP2ReplClearDeleted:
					result = new ClearDeletedMessage(msg.Index, msg.Value);
					break;
				case MessageType.MsgP2ReplOnline:
					result = new OnlineMessage();
					break;
				case MessageType.MsgP2ReplReplState:
					result = new ReplicationStateMessage(Marshal.PtrToStringAnsi(msg.Data));
					break;
				default:
					return 0;
			}

			_handler?.Invoke(result);
			return 0;
		}
	}

	private sealed partial class PlazaPublisher
	{
		/// <summary>
		/// Posts the transaction under its name (none for the time request) with its id as the
		/// user id and its set values as fields.
		/// </summary>
		void ITransactionSender.Write(Transaction transaction)
		{
			var retVal = GetInstance().PublisherPost().Invoke(_handle, transaction.Name, transaction.Id, TransactionAdapter.GetFields(transaction));
			PlazaErrorExtensions.ThrowIfError(retVal, _name, new object[0]);
		}
	}
}
