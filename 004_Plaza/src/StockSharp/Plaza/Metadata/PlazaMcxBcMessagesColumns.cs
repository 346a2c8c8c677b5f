namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// Колонки таблицы bcm_repl.bc_messages.
	/// </summary>
	public abstract class PlazaMcxBcMessagesColumns : PlazaColumns
	{
		/// <summary>
		/// urgent - Важность сообщения: «0» – неважные; «1» – важные; «2» – срочные; «3» – очень срочные.
		/// </summary>
		public readonly PlazaColumn Urgency;

		/// <summary>
		/// from_user - Автор сообщения: «A» – администратор, «T» – торговая система, «E» – экспертная система, «R» – приемное отделение (спец. арбитр).
		/// </summary>
		public readonly PlazaColumn FromUser;

		/// <summary>
		/// msg_time - Дата и время с точностью до миллисекунд.
		/// </summary>
		public readonly PlazaColumn MsgTime;

		/// <summary>
		/// text - Текст сообщения.
		/// </summary>
		public readonly PlazaColumn MsgText;

		/// <summary>
		/// urgent and from_user are read as enums. Per the summaries, urgent runs from 0 (not
		/// important) to 3 (very urgent), and from_user is a letter code: A, T, E or R.
		/// </summary>
		internal PlazaMcxBcMessagesColumns(string name)
			: base(name)
		{
			Urgency = new PlazaColumn(Name, "urgent", typeof(PlazaMcxMessageUrgentTypes), true);
			FromUser = new PlazaColumn(Name, "from_user", typeof(PlazaMcxMessageFromTypes), true);
			MsgTime = new PlazaColumn(Name, "msg_time", typeof(System.DateTime), true);
			MsgText = new PlazaColumn(Name, "text", typeof(string), true);
		}
	}

	/// <summary>
	/// Колонки таблицы bcm_repl.bc_messages для валюты.
	/// </summary>
	public class PlazaMcxBcMessagesCurrencyColumns : PlazaMcxBcMessagesColumns
	{
		/// <summary>
		/// The base is abstract, so this subclass is what gets created for bcm_repl.bc_messages.
		/// </summary>
		internal PlazaMcxBcMessagesCurrencyColumns()
			: base("bcm_repl.bc_messages")
		{
		}
	}
}
