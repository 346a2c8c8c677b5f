/*
 * Storage-backed list of orders that saves through the shared add-or-update logic.
 */
namespace Ecng.Trading.Algo.Storages
{
	using Ecng.Common;
	using Ecng.Serialization;
    using Ecng.Trading.BusinessEntities;

	public class OrderList : BaseStorageEntityList<Order>
	{
		public OrderList(IStorage storage): base(storage)
		{
		}
	}
}
