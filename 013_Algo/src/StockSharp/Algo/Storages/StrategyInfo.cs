namespace StockSharp.Algo.Storages
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Ecng.Data;
	using Ecng.Serialization;

	/// <summary>
	/// A stored list of entities; <see cref="Save"/> writes an entity the list does not hold yet.
	/// </summary>
	public abstract class BaseStorageEntityList<T> : HierarchicalPageLoadList<T>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BaseStorageEntityList{T}"/>.
		/// </summary>
		protected BaseStorageEntityList(IStorage storage)
			: base(storage)
		{
		}

		/// <summary>
		/// Write the entity; an entity already held is kept as it is (by reference).
		/// </summary>
		public void Save(T entity)
		{
			if (!this.Contains(entity))
				Add(entity);
		}
	}

	/// <summary>
	/// Stored own trades.
	/// </summary>
	public class MyTradeList : BaseStorageEntityList<MyTrade>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MyTradeList"/>.
		/// </summary>
		public MyTradeList(IStorage storage)
			: base(storage)
		{
		}
	}

	/// <summary>
	/// Stored orders.
	/// </summary>
	public class OrderList : BaseStorageEntityList<Order>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="OrderList"/>.
		/// </summary>
		public OrderList(IStorage storage)
			: base(storage)
		{
		}

		/// <summary>
		/// Write the order with its security's storage id under "SecurityId".
		/// </summary>
		public override void Add(Order item)
		{
			var table = Storage.GetTable(new Schema(typeof(Security)).Name);

			lock (table)
			{
				var row = table.FirstOrDefault(r => ((Security)r.Entity).Id == item.Security.Id);

				if (row == null)
					table.Add(row = new StorageRow { Entity = item.Security, Values = { { "Id", Guid.NewGuid() } } });

				item.ExtensionInfo["SecurityId"] = row.Values["Id"];
			}

			base.Add(item);
		}
	}

	/// <summary>
	/// Stored order failures.
	/// </summary>
	public class OrderFailList : BaseStorageEntityList<OrderFail>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="OrderFailList"/>.
		/// </summary>
		public OrderFailList(IStorage storage)
			: base(storage)
		{
		}
	}

	/// <summary>
	/// A stored strategy with its orders, failures and own trades.
	/// </summary>
	public class StrategyInfo
	{
		/// <summary>
		/// The strategy's id.
		/// </summary>
		public Guid Id { get; set; }

		/// <summary>
		/// The name.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// The settings.
		/// </summary>
		public IDictionary<string, string> Settings { get; set; }

		/// <summary>
		/// The strategy's own trades.
		/// </summary>
		public MyTradeList MyTrades { get; private set; }

		/// <summary>
		/// The strategy's orders.
		/// </summary>
		public OrderList Orders { get; private set; }

		/// <summary>
		/// The strategy's order failures.
		/// </summary>
		public OrderFailList OrderFails { get; private set; }

		internal void Attach(IStorage storage)
		{
			MyTrades = new StrategyTradeList(storage, this);
			Orders = new StrategyOrderList(storage, this);
			OrderFails = new StrategyOrderFailList(storage, this);
		}
	}

	/// <summary>
	/// The stored strategies.
	/// </summary>
	public class StrategyInfoList : BaseStorageEntityList<StrategyInfo>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="StrategyInfoList"/>.
		/// </summary>
		public StrategyInfoList(IStorage storage)
			: base(storage)
		{
		}

		/// <summary>
		/// The stored strategy with the id, or null.
		/// </summary>
		public StrategyInfo LoadByStrategyId(Guid strategyId) => this.FirstOrDefault(s => s.Id == strategyId);

		/// <summary>
		/// Write the strategy and attach its relation lists.
		/// </summary>
		public override void Add(StrategyInfo item)
		{
			if (item == null)
				throw new ArgumentNullException(nameof(item));

			item.Attach(Storage);
			base.Add(item);
		}
	}

	/// <summary>
	/// The stored entities of the trading.
	/// </summary>
	public interface IStorageRegistry
	{
		/// <summary>
		/// The stored strategies.
		/// </summary>
		StrategyInfoList Strategies { get; }
	}

	/// <summary>
	/// The stored entities of the trading, in a storage.
	/// </summary>
	public class StorageRegistry : IStorageRegistry
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="StorageRegistry"/>.
		/// </summary>
		public StorageRegistry(IStorage storage)
		{
			if (storage == null)
				throw new ArgumentNullException(nameof(storage));

			Strategies = new StrategyInfoList(storage);
		}

		/// <inheritdoc />
		public StrategyInfoList Strategies { get; }
	}

	/// <summary>
	/// A list of stored entities that saves.
	/// </summary>
	public interface IStorageEntityList<T> : IEnumerable<T>
	{
		/// <summary>
		/// Write the entity.
		/// </summary>
		void Save(T entity);
	}

	/// <summary>
	/// The stored boards.
	/// </summary>
	public interface IExchangeBoardList : IStorageEntityList<ExchangeBoard>
	{
		/// <summary>
		/// The board with the code, or null.
		/// </summary>
		ExchangeBoard ReadById(object id);
	}

	/// <summary>
	/// The stored exchanges and boards.
	/// </summary>
	public interface IEntityRegistry
	{
		/// <summary>
		/// The exchanges.
		/// </summary>
		IStorageEntityList<Exchange> Exchanges { get; }

		/// <summary>
		/// The boards.
		/// </summary>
		IExchangeBoardList ExchangeBoards { get; }
	}

	/// <summary>
	/// The stored securities.
	/// </summary>
	public interface ISecurityStorage
	{
		/// <summary>
		/// The security whose field equals the value, or null.
		/// </summary>
		Security LoadBy(string field, object value);

		/// <summary>
		/// Write the security.
		/// </summary>
		void Save(Security security);
	}
}
