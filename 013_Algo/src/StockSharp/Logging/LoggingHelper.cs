namespace StockSharp.Logging
{
	using System;
	using System.Diagnostics;

	/// <summary>
	/// Logging helpers.
	/// </summary>
	public static class LoggingHelper
	{
		/// <summary>
		/// Log an error.
		/// </summary>
		/// <param name="ex">The error.</param>
		/// <param name="format">A format for the error text, or null for the text itself.</param>
		public static void LogError(this Exception ex, string format = null)
		{
			if (ex == null)
				throw new ArgumentNullException(nameof(ex));

			Trace.TraceError(format == null ? ex.ToString() : string.Format(format, ex));
		}
	}
}
