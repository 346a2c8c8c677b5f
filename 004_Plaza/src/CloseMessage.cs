/// <summary>
/// Message of type MsgClose that carries the Session given to its constructor and returns it from
/// GetSession.
/// </summary>
sealed class CloseMessage : PlazaMessage
{
	private Session _session;

	public CloseMessage(Session session)
		: base(MessageType.MsgClose)
	{
		SetSession(session);
	}

	public Session GetSession()
	{
		return _session;
	}

	private void SetSession(Session value)
	{
		_session = value;
	}
}
