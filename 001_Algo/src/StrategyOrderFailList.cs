/*
 * Order-failure list restricted to one strategy through a single "Strategy" filter that holds the
 * strategy object itself.
 */
using Ecng.Serialization;

using Wintellect.PowerCollections;

using Ecng.Trading.Algo.Storages;
using Ecng.Trading.BusinessEntities;

sealed class StrategyOrderFailList : OrderFailList
{
	public StrategyOrderFailList(IStorage storage, StrategyInfo strategy)
		: base(storage)
	{
		AddFilter(new Pair<string, object>("Strategy", strategy));
	}
}
