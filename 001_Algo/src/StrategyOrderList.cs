using Ecng.Serialization;

using Wintellect.PowerCollections;

using Ecng.Trading.Algo.Storages;
using Ecng.Trading.BusinessEntities;

/// <summary>
/// Orders of one strategy; adding and removing go through the link record built below, not the
/// orders themselves.
/// </summary>
sealed class StrategyOrderList : OrderList
{
	private readonly StrategyInfo _strategy;

	public StrategyOrderList(IStorage storage, StrategyInfo strategy)
		: base(storage)
	{
		_strategy = strategy;
		AddFilter(new Pair<string, object>("Strategy", strategy.Id));
		OverrideCreateDelete = true;
	}

	protected override SerializationItemCollection GetOverridedAddSource(Order item)
	{
		// The "Order" field takes the Guid stored in the order's "Security" extension entry; a
		// missing entry or a non-Guid value throws.
		return new SerializationItemCollection(new SerializationItem<System.Guid>(new VoidField<System.Guid>("Strategy"), _strategy.Id),
	        new SerializationItem<System.Guid>(new VoidField<System.Guid>("Order"), (System.Guid)item.ExtensionInfo["Security"]));
	}

	protected override SerializationItemCollection GetOverridedRemoveSource(Order item)
	{
		return GetOverridedAddSource(item);
	}
}
