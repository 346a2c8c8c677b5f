namespace StockSharp.Logging
{
	/// <summary>
	/// Levels of log messages, by severity.
	/// </summary>
	public enum LogLevels
	{
		/// <summary>
		/// Debug messages and above.
		/// </summary>
		Debug,

		/// <summary>
		/// Information and above.
		/// </summary>
		Info,

		/// <summary>
		/// Warnings and errors.
		/// </summary>
		Warning,

		/// <summary>
		/// Errors only.
		/// </summary>
		Error,
	}
}
