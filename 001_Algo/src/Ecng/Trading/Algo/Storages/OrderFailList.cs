/*
 * Storage-backed list of order failures that saves through the shared add-or-update logic.
 */
namespace Ecng.Trading.Algo.Storages
{
	using Ecng.Common;
	using Ecng.Serialization;
	using Ecng.Trading.BusinessEntities;

	public class OrderFailList : BaseStorageEntityList<OrderFail>
	{
		public OrderFailList(IStorage storage) : base(storage)
		{
		}
	}
}
