/*
 * Trade list restricted to one strategy by a "Strategy" filter that holds the strategy object, not
 * its Id.
 */
using Ecng.Serialization;

using Wintellect.PowerCollections;

using Ecng.Trading.Algo.Storages;
using Ecng.Trading.BusinessEntities;

sealed class StrategyTradeList : MyTradeList
{
	public StrategyTradeList(IStorage storage, StrategyInfo strategy)
		: base(storage)
	{
		AddFilter(new Pair<string, object>("Strategy", strategy));
	}
}
