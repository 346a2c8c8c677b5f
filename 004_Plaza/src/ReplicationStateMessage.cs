/// <summary>
/// Carries a replication state string under MsgP2ReplReplState and returns it unchanged from
/// GetReplicationState.
/// </summary>
internal sealed class ReplicationStateMessage : PlazaMessage
{
	private readonly string _state;

	public ReplicationStateMessage(string state)
		: base(MessageType.MsgP2ReplReplState)
	{
		_state = state;
	}

	public string GetReplicationState()
	{
		return _state;
	}
}
