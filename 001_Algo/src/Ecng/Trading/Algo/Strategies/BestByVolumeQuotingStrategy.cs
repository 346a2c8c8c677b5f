/*
 * Quoting strategy that re-registers its order once too much volume is queued at prices better
 * than its own.
 */
using System;
using System.Linq;

using Ecng.Common;
using Ecng.Trading.BusinessEntities;

namespace Ecng.Trading.Algo.Strategies
{
	public class BestByVolumeQuotingStrategy : QuotingStrategy
	{
		private Unit _volumeExchnage;

		public BestByVolumeQuotingStrategy(Order order, Unit volumeExchange)
			: base(order)
		{
			VolumeExchange = volumeExchange;
		}

		public Unit VolumeExchange
		{
			get { return _volumeExchnage; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");

				_volumeExchnage = value;
			}
		}

		protected override bool CanReRegister(double bestPrice)
		{
			// The sign turns "better" into one comparison: higher prices for a buy, and, after
			// multiplying by -1, lower prices for a sell.
			var sign = Order.Direction == OrderDirections.Buy ? 1 : -1;

			var sum = FilteredQuotes
			          	.Where(q => q.Price*sign > Order.Price*sign)
			          	.Sum(q => q.Volume);

			// With balance 5 and tolerance 3, 9 lots quoted ahead exceed 8, so the order moves; 8
			// lots would not move it.
			return sum > (decimal)((Unit)(decimal)Order.Balance + VolumeExchange);
		}
	}
}
