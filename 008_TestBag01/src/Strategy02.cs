/*
 * When the strategy starts, it logs its connector, security, portfolio values and position, then
 * registers a single limit buy order at the fixed price 115400.
 */
using System;
using StockSharp.Algo.Strategies;
using StockSharp.BusinessEntities;
using StockSharp.Logging;
using StockSharp.Messages;


namespace TestBag01
{
	class Strategy02 : Strategy
	{
		protected override void OnStarted()
		{
			Console.WriteLine("---Start---{0}---{1}---{2}---{3}---{4}---{5}", Connector, Security, Portfolio, Portfolio.BeginValue, Portfolio.CurrentValue, Position);
			base.OnStarted();
			var order = this.BuyAtLimit(115400);
			RegisterOrder(order);
		}
	}
}
