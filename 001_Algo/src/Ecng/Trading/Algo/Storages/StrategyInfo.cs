/*
 * Persisted description of a strategy: its identity, its type, the security and portfolio it
 * trades (by id) and its string settings. Its trades, orders and order failures are each mapped
 * through a RelationMany link list.
 */
namespace Ecng.Trading.Algo.Storages
{
	using System;
	using System.Collections.Generic;

	using Ecng.Serialization;

	public class StrategyInfo
	{
		public StrategyInfo()
		{
		}

		public Guid Id { get; set; }

		public string Name { get; set; }

		public Type StrategyType { get; set; }

		public string SecurityId { get; set; }

		public string PortfolioId { get; set; }

		public IDictionary<string, string> Settings { get; set; }

		[RelationMany(typeof(StrategyTradeList))]
		public MyTradeList MyTrades { get; protected set; }

		[RelationMany(typeof(StrategyOrderList))]
		public OrderList Orders { get; protected set; }

		[RelationMany(typeof(StrategyOrderFailList))]
		public OrderFailList OrderFails { get; protected set; }
	}
}
