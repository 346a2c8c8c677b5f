namespace StockSharp.Algo
{
	using StockSharp.Messages;

	/// <summary>
	/// Conversions between entities and messages.
	/// </summary>
	public static class MessageConverterHelper
	{
		/// <summary>
		/// The message id of a <c>CODE@BOARD</c> security id.
		/// </summary>
		public static SecurityId ToSecurityId(this string id)
		{
			var info = SecurityIdGenerator.GetInfo(id);
			return new SecurityId { SecurityCode = info.Item1, BoardCode = info.Item2 };
		}
	}
}
