/// <summary>
/// Message with no content beyond the MsgTnCommit type tag.
/// </summary>
internal sealed class CommitMessage : PlazaMessage
{
	public CommitMessage()
		: base(MessageType.MsgTnCommit)
	{
	}
}
