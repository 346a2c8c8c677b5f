namespace Ecng.Trading.Algo.Testing
{
	using Ecng.Common;

	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// Генератор сделок, следующий за трендом.
	/// </summary>
	public class ByTrendTradeGenerator : BySecurityTradeGenerator
	{
		/// <summary>
		/// Создать <see cref="ByTrendTradeGenerator"/>.
		/// </summary>
		/// <param name="idGenerator">Генератор идентификаторов.</param>
		public ByTrendTradeGenerator(IdGenerator idGenerator)
			: base(idGenerator)
		{
		}
	}
}
