namespace Ecng.Trading.Algo.Storages
{
	using System.Linq.Expressions;

	using Ecng.Common;
	using Ecng.Data;
	using Ecng.Serialization;
	using Ecng.Trading.BusinessEntities;

	public abstract class BaseStorageEntityList<T> : HierarchicalPageLoadList<T>, IStorageEntityList<T>
	{
		protected BaseStorageEntityList(IStorage storage) : base(storage)
		{
		}

		/// <summary>
		/// Save delegates to Update, so saving an entity behaves as an update.
		/// </summary>
		public void Save(T entity)
		{
			Update(entity);
		}
	}
}
