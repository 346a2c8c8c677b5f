namespace Ecng.Trading.Algo.Storages
{
	using System.Linq;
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
		/// Save adds an entity the list does not hold yet and updates one it holds.
		/// </summary>
		public void Save(T entity)
		{
			if (this.Contains(entity))
				Update(entity);
			else
				Add(entity);
		}
	}
}
