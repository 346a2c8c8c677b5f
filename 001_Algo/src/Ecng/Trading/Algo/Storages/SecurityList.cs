/*
 * Storage-backed list of securities that saves through the shared add-or-update logic.
 */
namespace Ecng.Trading.Algo.Storages
{
	using Ecng.Serialization;
	using Ecng.Trading.BusinessEntities;

	public class SecurityList : BaseStorageEntityList<Security>
	{
        public SecurityList(IStorage storage) : base(storage)
        {
		}
	}
}
