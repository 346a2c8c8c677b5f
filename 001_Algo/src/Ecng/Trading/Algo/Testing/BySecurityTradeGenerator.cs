/*
 * Produces a price for a synthetic trade from the security's current market data plus a random
 * offset of whole price steps.
 */
namespace Ecng.Trading.Algo.Testing
{
	using System;
	using System.Collections.Generic;

	using Ecng.Common;

	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// Генератор сделок.
	/// </summary>
	public class BySecurityTradeGenerator : TradeGenerator
	{
		/// <summary>
		/// Создать <see cref="BySecurityTradeGenerator"/>.
		/// </summary>
		/// <param name="idGenerator">Генератор идентификаторов.</param>
		public BySecurityTradeGenerator(IdGenerator idGenerator) : base(idGenerator)
		{
		}

		/// <summary>
		/// Only Price is written. The trades argument is not read, and a null security is rejected
		/// inside GetTradePrice.
		/// </summary>
		public override void Generate(Trade data, Security security, IEnumerable<Trade> trades)
		{
			if (data == null)
				throw new ArgumentNullException("data");

			data.Price = GetTradePrice(security);
		}

		/// <summary>
		/// Получить цена инструмента.
		/// </summary>
		/// <param name="security">Инструмент.</param>
		/// <returns>Цена инструмента.</returns>
		public virtual double GetTradePrice(Security security)
		{
			if (security == null)
				throw new ArgumentNullException("security");

			var seedPrice = 0.0;

			// The fallback order matches the depth generator's seed price: last trade, bid plus
			// half the spread, ask minus half the spread, close, then open.
			if (security.LastTrade.Price != 0)
				seedPrice = security.LastTrade.Price;
			else if (security.BestBid.Price != 0)
				seedPrice = security.BestBid.Price + security.BestPair.SpreadPrice / 2;
			else if (security.BestAsk.Price != 0)
				seedPrice = security.BestAsk.Price - security.BestPair.SpreadPrice / 2;
			else if (security.ClosePrice != 0)
				seedPrice = security.ClosePrice;
			else if (security.OpenPrice != 0)
				seedPrice = security.OpenPrice;

			if (seedPrice == 0)
				throw new ArgumentException("Не задана цена.", "security");

			// The randomized price goes through ShrinkPrice with the Auto rule before it is
			// returned. For example, a seed of 50 with a step of 0.1 and a draw of -3 gives 49.7
			// going into that call.
			return TraderHelper.ShrinkPrice(security, seedPrice + (RandomGen.GetInt(-Settings.MaxPriceStepCount, Settings.MaxPriceStepCount) * 
				security.MinStepSize), ShrinkRules.Auto);
		}
	}
}
