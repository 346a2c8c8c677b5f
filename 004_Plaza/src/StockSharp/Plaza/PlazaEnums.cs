namespace StockSharp.Plaza
{
	/// <summary>
	/// Log file naming mode.
	/// </summary>
	public enum LogFileNameType
	{
		/// <summary>
		/// Explicit values keep casts to and from int stable.
		/// </summary>
		AppendDate = 0,
		InsertDate = 1,
	}

	/// <summary>
	/// Log file rotation mode.
	/// </summary>
	public enum LogFilePerDay
	{
		AppStart = 0,
		NewDate = 1,
	}

	/// <summary>
	/// Log time format.
	/// </summary>
	public enum LogTime
	{
		Omit = 0,
		Seconds = 1,
		Milliseconds = 2,
	}

	/// <summary>
	/// Security state on the stock market.
	/// </summary>
	public enum MicexSecurityState
	{
		Active = 0,
		Stopped = 1,
		Blocked = 2,
	}

	/// <summary>
	/// Security state.
	/// </summary>
	public enum PlazaSecurityState
	{
		/// <summary>
		/// Values are explicit; code casting raw ints depends on this order.
		/// </summary>
		Assigned = 0,
		Active = 1,
		AllPaused = 2,
		ForceStopped = 3,
		Ended = 4,
		Paused = 5,
	}

	/// <summary>
	/// Trading session state.
	/// </summary>
	public enum PlazaSessionState
	{
		Assigned = 0,
		Active = 1,
		Paused = 2,
		ForceStopped = 3,
		Ended = 4,
	}
}
