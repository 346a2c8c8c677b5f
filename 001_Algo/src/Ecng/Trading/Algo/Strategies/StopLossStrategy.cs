/*
 * Computes a stop-loss exit price for a trade held by the base protective strategy. It allows
 * registration only once the base strategy's price has reached that stop. GetNewPrice keeps a
 * reference price in a field and offsets it by ProtectiveDelta. CanRegister calls it on every
 * check, so each check can also move a trailing reference.
 */
using Ecng.Configuration;
using Ecng.Collections;
using Ecng.Serialization;

namespace Ecng.Trading.Algo.Strategies
{
	/// <summary>
	/// Страт для установки стоп-лосса на ордер
	/// </summary>   
	public class StopLossStrategy : ProtectiveStrategy
	{
		private double _referencePrice;
		private bool _bTrailing = false;
		public StopLossStrategy(Ecng.Trading.BusinessEntities.MyTrade trade, Ecng.Trading.BusinessEntities.Unit protectiveDelta) : base(trade, protectiveDelta)
		{
		} 		

		public bool IsTrailing
		{
			get {return _bTrailing;}
			set {_bTrailing = value;}
		}

		protected override bool CanRegister()
		{
			if(base.CanRegister())
			{
				// This call updates _referencePrice before the comparison below.
				double newPrice = GetNewPrice();
				double lastPrice = base.GetNewPrice();
				if (Trade.Order.Direction == Ecng.Trading.BusinessEntities.OrderDirections.Buy)
				{
					// For a Buy trade with a stop of 98, a base price of 98 or 97.5 allows
					// registration, but 98.5 does not.
					if (lastPrice <= newPrice)
						return true;
				}
				else
				{
					if (lastPrice >= newPrice)
						return true;
				}
			}
			return false;
		}

		protected override double GetNewPrice()
		{
			Ecng.Trading.BusinessEntities.OrderDirections direction = Trade.Order.Direction;
			double tradePrice = base.GetTradePrice();			
			// The reference starts at the trade price. After that, trailing only moves it toward
			// better prices, never back, before and after the exit order exists.
			if (_referencePrice == 0)
				_referencePrice = tradePrice;
			else if (IsTrailing)
			{
				double newPrice = base.GetNewPrice();
				if (direction == Ecng.Trading.BusinessEntities.OrderDirections.Buy)
				{
					if (_referencePrice < newPrice)
						_referencePrice = newPrice;
				}
				else
				{
					if (_referencePrice > newPrice)
						_referencePrice = newPrice;
				}
			}				
			// The stop sits ProtectiveDelta below the reference for Buy trades and above it for
			// Sell trades, computed with Unit arithmetic.
			return direction == Ecng.Trading.BusinessEntities.OrderDirections.Buy ? (double)((Ecng.Trading.BusinessEntities.Unit)_referencePrice - ProtectiveDelta) : (double)((Ecng.Trading.BusinessEntities.Unit)_referencePrice + ProtectiveDelta);			
		}
	}
}
