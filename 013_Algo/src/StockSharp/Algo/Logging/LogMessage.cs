namespace StockSharp.Algo.Logging
{
	using System;

	using StockSharp.Logging;

	/// <summary>
	/// A log message.
	/// </summary>
	public class LogMessage
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="LogMessage"/>.
		/// </summary>
		public LogMessage(ILogSource source, DateTime time, LogLevels level, string message)
		{
			if (source == null)
				throw new ArgumentNullException(nameof(source));

			Source = source;
			Time = time;
			Level = level;
			Message = message;
		}

		/// <summary>
		/// The source of the message.
		/// </summary>
		public ILogSource Source { get; }

		/// <summary>
		/// When the message was made.
		/// </summary>
		public DateTime Time { get; }

		/// <summary>
		/// The level of the message.
		/// </summary>
		public LogLevels Level { get; }

		/// <summary>
		/// The text.
		/// </summary>
		public string Message { get; }

		/// <summary>
		/// Whether the message tells of an error.
		/// </summary>
		public bool IsError => Level == LogLevels.Error;

		/// <inheritdoc />
		public override string ToString() => $"{Time:yyyy/MM/dd HH:mm:ss.fff}|{Level,-7}|{Source.Name}|{Message}";
	}
}
