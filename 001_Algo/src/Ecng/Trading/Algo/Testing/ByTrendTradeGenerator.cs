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

		/// <summary>
		/// Цена от последней сделки со случайным сдвигом; без сделок - как у <see cref="BySecurityTradeGenerator"/>.
		/// </summary>
		public override void Generate(Trade data, Security security, System.Collections.Generic.IEnumerable<Trade> trades)
		{
			var last = trades == null ? null : System.Linq.Enumerable.FirstOrDefault(trades);

			if (last == null)
			{
				base.Generate(data, security, trades);
				return;
			}

			data.Price = TraderHelper.ShrinkPrice(security, last.Price + RandomGen.GetInt(-Settings.MaxPriceStepCount, Settings.MaxPriceStepCount) * security.MinStepSize, ShrinkRules.Auto);
		}
	}
}
