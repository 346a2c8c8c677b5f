/// <summary>
/// Message with no content beyond the MsgOpen type tag.
/// </summary>
internal sealed class OpenMessage : PlazaMessage
{
	public OpenMessage()
		: base(MessageType.MsgOpen)
	{
	}
}
