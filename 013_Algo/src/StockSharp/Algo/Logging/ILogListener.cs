namespace StockSharp.Algo.Logging
{
	/// <summary>
	/// The log listener.
	/// </summary>
	public interface ILogListener
	{
		/// <summary>
		/// To record the message.
		/// </summary>
		/// <param name="message">The message.</param>
		void WriteMessage(LogMessage message);
	}
}
