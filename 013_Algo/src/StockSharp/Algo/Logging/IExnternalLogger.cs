namespace StockSharp.Algo.Logging
{
	/// <summary>
	/// The external logger.
	/// </summary>
	public interface IExnternalLogger
	{
		/// <summary>
		/// To record the message in the file.
		/// </summary>
		/// <param name="message">The message.</param>
		void WriteMessage(LogMessage message);
	}
}
