namespace StockSharp.Plaza.Metadata
{
	using System;

	///<summary>
	/// Description SYS_MESSAGES table.
	///</summary>
	public class PlazaSysMessagesColumns : PlazaColumns
	{
		/// <summary>
		/// Идентификатор сообщения. Уникальный в пределах таблицы.
		/// </summary>
		public readonly PlazaColumn MsgId;
		/// <summary>
		/// Время и дата регистрации сообщения.
		/// </summary>
		public readonly PlazaColumn Moment;
		/// <summary>
		/// Идентификатор зоны, в которой разсылается сообщение. Значениями этого поля являются строки вида: RU. Описание идентификаторов и их визуализация проводится на клиентской стороне.
		/// </summary>
		public readonly PlazaColumn LangCode;
		/// <summary>
		/// Приоритет сообщения: 1 – срочное сообщение, 0 - не срочное сообщение.
		/// </summary>
		public readonly PlazaColumn Urgency;
		/// <summary>
		/// Статус сообщения: 1 – активное сообщение,  0 – не активное сообщение.
		/// </summary>
		public readonly PlazaColumn Status;
		/// <summary>
		/// Текст сообщения.
		/// </summary>
		public readonly PlazaColumn Text;
		/// <summary>
		/// Время и дата отмены сообщения.
		/// </summary>
		public readonly PlazaColumn CancelMoment;

		/// <summary>
		/// Messages are replicated from FORTS_MSG_REPL.
		/// </summary>
		internal PlazaSysMessagesColumns()
			: base("FORTS_MSG_REPL")
		{
			MsgId = new PlazaColumn(Name, "msg_id", typeof(int), true);
			Moment = new PlazaColumn(Name, "moment", typeof(DateTime), true);
			LangCode = new PlazaColumn(Name, "lang_code", new PlazaStringType(10), true);
			// urgency and status are declared bool, so the documented 1 and 0 codes are read as
			// flags.
			Urgency = new PlazaColumn(Name, "urgency", typeof(bool), true);
			Status = new PlazaColumn(Name, "status", typeof(bool), true);
			// At char(1996), text is the widest string column in these tables.
			Text = new PlazaColumn(Name, "text", new PlazaStringType(1996), true);
			CancelMoment = new PlazaColumn(Name, "cancel_moment", typeof(DateTime), true);
		}
	}
}
