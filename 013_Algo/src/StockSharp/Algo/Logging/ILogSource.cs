namespace StockSharp.Algo.Logging
{
	using System;

	using Ecng.Collections;

	/// <summary>
	/// The interface describing error reports source.
	/// </summary>
public interface ILogSource
	{
		/// <summary>
		/// The unique source ID.
		/// </summary>
		Guid Id { get; }

		/// <summary>
		/// Source name.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// The parent source.
		/// </summary>
		ILogSource Parent { get; }

		/// <summary>
		/// The flag, determining whether the given source is included in unified logging system.
		/// </summary>
bool IsLogEnabled { get; set; }

		/// <summary>
		/// The child logging sources.
		/// </summary>
		INotifyList<ILogSource> Childs { get; }

		/// <summary>
		/// The event notifying about new log messages.
		/// </summary>
		event Action<LogMessage> Log;
	}
}
