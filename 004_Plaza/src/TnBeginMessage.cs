/// <summary>
/// Сообщение транзакции "Начало".
/// </summary>
internal sealed class TnBeginMessage : PlazaMessage
{
	/// <summary>
	/// Инициализирует новый экземпляр класса <see cref="TnBeginMessage"/>.
	/// </summary>
	public TnBeginMessage()
		: base(MessageType.MsgTnBegin)
	{
	}
}
