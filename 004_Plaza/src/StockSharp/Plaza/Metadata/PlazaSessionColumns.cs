namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// Описание таблицы FORTS.DIR.SESSION.
	/// </summary>
	public class PlazaSessionColumns : PlazaColumns
	{
		/// <summary>
		/// Идентификатор промклиринга. Идентификатор строки в таблице SESSION.
		/// </summary>
		public readonly PlazaColumn SessionId;
		/// <summary>
		/// Время начала промклиринга.
		/// </summary>
		public readonly PlazaColumn BeginTime;
		/// <summary>
		/// Время окончания промклиринга.
		/// </summary>
		public readonly PlazaColumn EndTime;
		/// <summary>
		/// Статус промклиринга.
		/// </summary>
		public readonly PlazaColumn State;
		/// <summary>
		/// Идентификатор основной торговой сессий. Связь с таблицей SESSION.SESS_ID.
		/// </summary>
		public readonly PlazaColumn OptSessionId;

		/// <summary>
		/// Время начала клиринга.
		/// </summary>
		public readonly PlazaColumn InterClearingBeginTime;
		/// <summary>
		/// Время окончания клиринга.
		/// </summary>
		public readonly PlazaColumn InterClearingEndTime;
		/// <summary>
		/// Состояние клиринга.
		/// </summary>
		public readonly PlazaColumn InterClearingState;

		/// <summary>
		/// Флаг, показывающий, проводится ли вечерняя сессия.
		/// </summary>
		public readonly PlazaColumn EveningOn;
		/// <summary>
		/// Время начала вечерней сессии.
		/// </summary>
		public readonly PlazaColumn EveningBeginTime;
		/// <summary>
		/// Время окончания вечерней сессии.
		/// </summary>
		public readonly PlazaColumn EveningEndTime;
		/// <summary>
		/// Флаг, показывающий, проводится ли утренняя сессия.
		/// </summary>
		public readonly PlazaColumn MorningOn;
		/// <summary>
		/// Время начала утренней сессии.
		/// </summary>
		public readonly PlazaColumn MorningBeginTime;
		/// <summary>
		/// Время окончания утренней сессии.
		/// </summary>
		public readonly PlazaColumn MorningEndTime;

		/// <summary>
		/// Время начала перевода позиций.
		/// </summary>
		public readonly PlazaColumn PositionTransferBeginTime;
		/// <summary>
		/// Время окончания перевода позиций.
		/// </summary>
		public readonly PlazaColumn PositionTransferEndTime;

		/// <summary>
		/// Inside this class, Name is the table name inherited from the base, "FORTS_SESSION_REPL",
		/// and every column below is stamped with it so it knows its own table.
		/// </summary>
		internal PlazaSessionColumns()
			: base("FORTS_SESSION_REPL")
		{
			SessionId = new PlazaColumn(Name, "sess_id", typeof(int), true);
			BeginTime = new PlazaColumn(Name, "begintime", typeof(DateTime));
			EndTime = new PlazaColumn(Name, "endtime", typeof(DateTime));
			State = new PlazaColumn(Name, "state", typeof(int), true);
			OptSessionId = new PlazaColumn(Name, "opt_sess_id", typeof(int), true);
			// The inter_cl_* fields have their own begin, end and state, separate from the
			// begintime, endtime and state fields above.
			InterClearingBeginTime = new PlazaColumn(Name, "inter_cl_begin", typeof(DateTime));
			InterClearingEndTime = new PlazaColumn(Name, "inter_cl_end", typeof(DateTime));
			InterClearingState = new PlazaColumn(Name, "inter_cl_state", typeof(int));
			// The evening and morning sessions each pair a bool on-flag with a DateTime begin and
			// end.
			EveningOn = new PlazaColumn(Name, "eve_on", typeof(bool));
			EveningBeginTime = new PlazaColumn(Name, "eve_begin", typeof(DateTime));
			EveningEndTime = new PlazaColumn(Name, "eve_end", typeof(DateTime));
			MorningOn = new PlazaColumn(Name, "mon_on", typeof(bool));
			MorningBeginTime = new PlazaColumn(Name, "mon_begin", typeof(DateTime));
			MorningEndTime = new PlazaColumn(Name, "mon_end", typeof(DateTime));
			PositionTransferBeginTime = new PlazaColumn(Name, "pos_transfer_begin", typeof(DateTime));
			PositionTransferEndTime = new PlazaColumn(Name, "pos_transfer_end", typeof(DateTime));
		}
	}
}
