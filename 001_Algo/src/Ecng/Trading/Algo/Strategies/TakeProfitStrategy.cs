/*
 * Computes a take-profit target by shifting the trade price by the protective delta in the
 * profitable direction, and permits registration only after the base check passes and the base
 * protective price reaches that target.
 */
using Ecng.Trading.BusinessEntities;
using Ecng.Common;

namespace Ecng.Trading.Algo.Strategies
{
	public class TakeProfitStrategy : ProtectiveStrategy
	{
		public TakeProfitStrategy(MyTrade trade, Unit protectiveDelta) : base(trade, protectiveDelta)
		{
		}

		protected override bool CanRegister()
		{
			if (!base.CanRegister())
				return false;

			var targetPrice = GetNewPrice(); 
			var protectivePrice = base.GetNewPrice();

			// For a buy at 100 with delta 5, the target is 105, so registration waits until the
			// base price is at least 105.
			return Trade.Order.Direction != OrderDirections.Buy ? protectivePrice <= targetPrice : protectivePrice >= targetPrice;
		}

		protected override double GetNewPrice()
		{
			var isBuy = Trade.Order.Direction == OrderDirections.Buy;

			var tradePrice = GetTradePrice();

			return (double)(isBuy ? (Unit)tradePrice + ProtectiveDelta : (Unit)tradePrice - ProtectiveDelta);
		}
	}
}
