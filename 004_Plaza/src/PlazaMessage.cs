/// <summary>
/// Base for Plaza messages, holding the type tag that message handlers switch on.
/// </summary>
internal abstract class PlazaMessage
{
	protected PlazaMessage(MessageType type)
	{
		MessageType = type;
	}

	public MessageType MessageType { get; private set; }
}
