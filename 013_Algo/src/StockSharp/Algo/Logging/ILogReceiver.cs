namespace StockSharp.Algo.Logging
{
	/// <summary>
	/// The interface describing recipient of error reports.
	/// </summary>
	public interface ILogReceiver : ILogSource
	{
		/// <summary>
		/// To add an error message.
		/// </summary>
		/// <param name="message">The message.</param>
		void AddLog(LogMessage message);
	}
}
