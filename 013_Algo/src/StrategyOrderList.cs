using System;

using Ecng.Serialization;

using StockSharp.Algo.Storages;
using StockSharp.BusinessEntities;

/// <summary>
/// The collection of orders grouped by <see cref="StrategyInfo"/>.
/// </summary>
internal sealed class StrategyOrderList : OrderList
{
	private readonly StrategyInfo _strategyInfo;

	public StrategyOrderList(IStorage storage, StrategyInfo strategyInfo)
		: base(storage)
	{
		_strategyInfo = strategyInfo;
		// Unlike the trade lists, this filter compares against strategyInfo.Id rather than the
		// object.
		AddFilter(new Tuple<string, object>("Order.StrategyInfoId", strategyInfo.Id));

		// Adds and removes go through the overridden sources below, which write the strategy and
		// security links.
		OverrideCreateDelete = true;
	}

	protected override SerializationItemCollection GetOverridedAddSource(Order item)
	{
		// OrderList.Add puts the security's storage id (a Guid) under "SecurityId".
		return new SerializationItemCollection
		{
			new SerializationItem<Guid>(new VoidField<Guid>("Order.StrategyInfoId"), _strategyInfo.Id),
			new SerializationItem<Guid>(new VoidField<Guid>("Order.SecurityId"), (Guid)item.ExtensionInfo["SecurityId"])
		};
	}

	protected override SerializationItemCollection GetOverridedRemoveSource(Order item)
	{
		// Removal matches rows by the same strategy and security ids used on add.
		return GetOverridedAddSource(item);
	}
}
