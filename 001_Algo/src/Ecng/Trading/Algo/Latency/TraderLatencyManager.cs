namespace Ecng.Trading.Algo.Latency
{
	using System;
	using System.Collections.Generic;

	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// Counts latency.
	/// </summary>
	public interface ILatencyManager
	{
	}

	/// <summary>
	/// Counts the latency of a trader's orders.
	/// </summary>
	public class TraderLatencyManager : BaseLatencyManager
	{
		public TraderLatencyManager(ITrader trader)
		{
			if (trader == null)
				throw new ArgumentNullException("trader");

			Trader = trader;
			Trader.OrdersChanged += OnOrdersChanged;
		}

		public ITrader Trader { get; private set; }

		public override IEnumerable<Order> Orders
		{
			get { return Trader.Orders; }
		}

		protected override void DisposeManaged()
		{
			Trader.OrdersChanged -= OnOrdersChanged;
			base.DisposeManaged();
		}
	}
}
