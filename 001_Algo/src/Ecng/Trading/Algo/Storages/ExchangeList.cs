/*
 * Storage-backed list of exchanges that saves through the shared add-or-update logic.
 */
namespace Ecng.Trading.Algo.Storages
{
    using Ecng.Serialization;
    using Ecng.Trading.BusinessEntities;

	public class ExchangeList : BaseStorageEntityList<Exchange>
	{
        public ExchangeList(IStorage storage) : base(storage)
		{
		}
	}
}
