/// <summary>
/// Carries a table id and a revision under the MsgP2ReplClearDeleted type; both are fixed at
/// construction.
/// </summary>
internal sealed class ClearDeletedMessage : PlazaMessage
{
	public ClearDeletedMessage(uint tableId, long revision)
		: base(MessageType.MsgP2ReplClearDeleted)
	{
		TableId = tableId;
		Revision = revision;
	}

	public uint TableId { get; private set; }

	public long Revision { get; private set; }
}
