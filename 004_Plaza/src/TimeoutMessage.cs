/// <summary>
/// Carries the id of a transaction under MsgP2MQTimeout, which the transaction session treats as a
/// timed-out reply.
/// </summary>
internal sealed class TimeoutMessage : PlazaMessage
{
	public TimeoutMessage(uint transactionId)
		: base(MessageType.MsgP2MQTimeout)
	{
		TransactionId = transactionId;
	}

	public uint TransactionId { get; private set; }
}
