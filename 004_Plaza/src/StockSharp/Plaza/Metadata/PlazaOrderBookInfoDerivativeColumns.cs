namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// <p>Таблица "Общие параметры выставленных за все время торгов неторговых заявок" ("orderbook_info" из схемы "Fut.ini").</p>
	/// </summary>
	public abstract class PlazaOrderBookInfoDerivativeColumns : PlazaColumns
	{
		/// <summary>
		/// <p>Код (идентификатор) ревизии в логе.</p>
		/// <p>"INFOID".</p>
		/// </summary>
		public readonly PlazaColumn InfoId;

		/// <summary>
		/// <p>Код (идентификатор) ревизии в логе.</p>
		/// <p>"LOGREVISION".</p>
		/// </summary>
		public readonly PlazaColumn LogRevision;

		/// <summary>
		/// <p>Дата ревизии в логе.</p>
		/// <p>"MOMENT".</p>
		/// </summary>
		public readonly PlazaColumn Moment;

		/// <summary>
		/// InfoId, LogRevision and Moment are shared by the future and option variants. The
		/// subclasses add nothing.
		/// </summary>
		internal PlazaOrderBookInfoDerivativeColumns(string rs) 
			: base(rs)
		{
			InfoId = new PlazaColumn(GetTableName(), "INFOID", typeof(Int64), true);

			// LogRevision is read as Int64.
			LogRevision = new PlazaColumn(GetTableName(), "LOGREVISION", typeof(Int64), true);

			Moment = new PlazaColumn(GetTableName(), "MOMENT", typeof(DateTime), true);

		}
	}
}
