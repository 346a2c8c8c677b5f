using System;

using Ecng.Serialization;

using StockSharp.Algo.Storages;

/// <summary>
/// The collection of mistaken orders of a strategy.
/// </summary>
internal sealed class StrategyOrderFailList : OrderFailList
{
	public StrategyOrderFailList(IStorage storage, StrategyInfo strategyInfo)
		: base(storage)
	{
		// Only failed orders linked to this strategy are listed; the filter value is the
		// StrategyInfo object.
		AddFilter(new Tuple<string, object>("OrderFail.StrategyInfoId", strategyInfo));
	}
}
