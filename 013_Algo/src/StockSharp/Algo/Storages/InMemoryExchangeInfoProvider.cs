namespace StockSharp.Algo.Storages
{
	using StockSharp.BusinessEntities;

	/// <summary>
	/// Boards and exchanges kept in memory (the process-wide board registry).
	/// </summary>
	public class InMemoryExchangeInfoProvider
	{
		/// <summary>
		/// The board with the code, made when new.
		/// </summary>
		public ExchangeBoard GetOrCreateBoard(string code)
		{
			return ExchangeBoard.GetBoard(code, c => new ExchangeBoard { Code = c, Exchange = new Exchange { Name = c } });
		}
	}
}
