/*
 * Storage-backed list of portfolios that saves through the shared add-or-update logic.
 */
namespace Ecng.Trading.Algo.Storages
{
    using Ecng.Serialization;
    using Ecng.Trading.BusinessEntities;

	public class PortfolioList : BaseStorageEntityList<Portfolio>
	{
        public PortfolioList(IStorage storage) : base(storage)
        {
		}
	}
}
