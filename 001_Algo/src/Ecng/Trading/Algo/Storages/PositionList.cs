/*
 * Storage-backed list of positions that saves through the shared add-or-update logic.
 */
namespace Ecng.Trading.Algo.Storages
{
	using Ecng.Serialization;
	using Ecng.Trading.BusinessEntities;

	public class PositionList : BaseStorageEntityList<Position>
	{
        public PositionList(IStorage storage) : base(storage)
        {
		}
	}
}
