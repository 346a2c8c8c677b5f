using System;

using Ecng.Serialization;

using StockSharp.Algo.Storages;

/// <summary>
/// The collection of own trades of a strategy.
/// </summary>
internal sealed class StrategyTradeList : MyTradeList
{
	public StrategyTradeList(IStorage storage, StrategyInfo strategyInfo)
		: base(storage)
	{
		// Filters stored trades by strategy, passing the StrategyInfo object itself as the key
		// value.
		AddFilter(new Tuple<string, object>("MyTrade.StrategyInfoId", strategyInfo));
	}
}
