/*
 * Order list for one strategy that filters on the strategy's Id. Setting OverrideCreateDelete
 * makes the base list take add and remove records from the two overrides below.
 */
using Ecng.Serialization;

using Wintellect.PowerCollections;

using Ecng.Trading.Algo.Storages;
using Ecng.Trading.BusinessEntities;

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
		// The link record holds the strategy's id and the order's id.
		return new SerializationItemCollection(new SerializationItem<System.Guid>(new VoidField<System.Guid>("Strategy"), _strategy.Id),
	        new SerializationItem<long>(new VoidField<long>("Order"), item.Id));
	}

	/// <summary>
	/// Removal builds the same strategy/order id pair as adding, so both operations target the same
	/// link record.
	/// </summary>
	protected override SerializationItemCollection GetOverridedRemoveSource(Order item)
	{
		return GetOverridedAddSource(item);
	}
}
