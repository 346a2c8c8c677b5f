namespace StockSharp.Plaza.Metadata
{
	///<summary>
	/// Description SYS_EVENTS table.
	///</summary>
	public class PlazaSysEventsColumns : PlazaColumns
	{
		/// <summary>
		/// Идентификатор события. Первичный ключ в таблице SYS_MESSAGE. Уникальный в пределах таблицы. 
		/// </summary>
		public readonly PlazaColumn EventId;
		/// <summary>
		/// Номер сессии, на которую повлияло событие. Для событий, которые не связаны с сессиями, значение поля равно 0. Первичный ключ в таблице SESSION. 
		/// </summary>
		public readonly PlazaColumn SessionId;
		/// <summary>
		/// Тип события.
		/// </summary>
		public readonly PlazaColumn EventType;
		/// <summary>
		/// Полное описание события. 
		/// </summary>
		public readonly PlazaColumn Message;

		internal PlazaSysEventsColumns()
			: base("FORTS_SYSEVENTS_LOG")
		{
			// event_id is a 64-bit long while sess_id is an int. A value of 0 in sess_id means the
			// event is not tied to a session.
			EventId = new PlazaColumn(Name, "event_id", typeof(long), true);
			SessionId = new PlazaColumn(Name, "sess_id", typeof(int), true);
			EventType = new PlazaColumn(Name, "event_type", typeof(int), true);
			// The message text is limited to char(200).
			Message = new PlazaColumn(Name, "message", new PlazaStringType(200), true);
		}
	}
}
