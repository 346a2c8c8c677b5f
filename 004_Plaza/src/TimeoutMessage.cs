internal sealed class TimeoutMessage : PlazaMessage
{
	/// <summary>
	/// Carries only the id of the request whose reply timed out.
	/// </summary>
	public TimeoutMessage(uint replId)
		: base(MessageType.MsgP2MQTimeout)
	{
		TransactionId = replId;
	}

	public uint TransactionId { get; private set; }
}
