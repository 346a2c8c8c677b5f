namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// Колонки таблицы common_repl.heartbeat.
	/// </summary>
	public class PlazaHeartBeatColumns : PlazaColumns
	{
		/// <summary>
		/// server_time - Текущее время шлюза.
		/// </summary>
		public readonly PlazaColumn ServerTime;

		/// <summary>
		/// The gateway's current time is the only column this table carries.
		/// </summary>
		internal PlazaHeartBeatColumns()
			: base("common_repl.heartbeat")
		{
			ServerTime = new PlazaColumn(Name, "server_time", typeof(System.DateTime), true);
		}
	}
}
