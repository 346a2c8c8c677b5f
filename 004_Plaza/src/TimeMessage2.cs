/// <summary>
/// Carries a raw long time value under the MsgTime message type.
/// </summary>
internal sealed class TimeMessage2 : PlazaMessage
{
	public TimeMessage2(long time)
		: base(MessageType.MsgTime)
	{
		Time = time;
	}

	public long Time { get; private set; }
}
