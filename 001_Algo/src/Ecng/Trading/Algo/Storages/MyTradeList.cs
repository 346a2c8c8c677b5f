/*
 * Storage-backed list of own trades that saves through the shared add-or-update logic.
 */
namespace Ecng.Trading.Algo.Storages
{
    using Ecng.Serialization;
    using Ecng.Trading.BusinessEntities;

	public class MyTradeList : BaseStorageEntityList<MyTrade>
	{
		public MyTradeList(IStorage storage) : base(storage)
		{
		}
	}
}
