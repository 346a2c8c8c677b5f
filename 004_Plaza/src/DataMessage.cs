/*
 * Wraps a native data reply together with the transaction id it answers; the result code and error
 * text are read from message fields on each access.
 */
using System;

internal sealed class DataMessage : MessageBase
{
	public DataMessage(string request, IMessageSender parser, IntPtr message, uint transactionId)
		: base(request, MessageType.MsgData, parser, message)
	{
		TransactionId = transactionId;
	}

	public uint TransactionId { get; private set; }

	public int ErrorCode => (int)GetField("Result");

	public string ErrorMessage => (string)GetField("ErrMessage");
}
