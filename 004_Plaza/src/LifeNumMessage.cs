/// <summary>
/// Сообщение с номером жизни репликации.
/// </summary>
sealed class LifeNumMessage : PlazaMessage
{
	/// <summary>
	/// Set only in the constructor; the setter is private, so the value never changes afterwards.
	/// </summary>
	private uint _lifeNum;

	/// <summary>
	/// Инициализирует новый экземпляр класса <see cref="LifeNumMessage"/>.
	/// </summary>
	/// <param name="lifeNum">Номер жизни.</param>
	public LifeNumMessage(uint lifeNum)
		: base(MessageType.MsgP2ReplLifeNum)
	{
		SetLifeNum(lifeNum);
	}

	/// <summary>
	/// Номер жизни.
	/// </summary>
	public uint GetLifeNum()
	{
		return _lifeNum;
	}

	private void SetLifeNum(uint lifeNum)
	{
		_lifeNum = lifeNum;
	}
}
