/*
 * Storage list of strategy descriptions that can load one by its Id, reading through the schema
 * field resolved once for that property.
 */
namespace Ecng.Trading.Algo.Storages
{
	using System;

	using Ecng.Serialization;

	public class StrategyInfoList : BaseStorageEntityList<StrategyInfo>, IStrategyInfoList
	{
		public StrategyInfoList(IStorage storage) : base(storage)
		{
		}

		private static readonly Field _strategyIdField = Reflector2.GetMemberInfo<StrategyInfo, Guid>(s => s.Id).Schema;

		public StrategyInfo LoadByStrategyId(Guid strategyId)
		{
			return Read(_strategyIdField, strategyId);
		}
	}
}
