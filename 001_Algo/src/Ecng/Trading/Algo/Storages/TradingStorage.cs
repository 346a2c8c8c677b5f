/*
 * Gives trading code one entry point to a persistent store. The eight entity lists (exchanges,
 * securities, portfolios, positions, orders, order failures, own trades and strategies) are all
 * built over the same IStorage in the constructor. Tick trades and market depths go through
 * per-security serializers instead. Each save, load or delete call looks up, or lazily creates,
 * that security's serializer in a synchronized dictionary, so repeated calls reuse one instance. A
 * serializer reads BasePath and MarketDepthMaxDepth only when it is first created.
 */
namespace Ecng.Trading.Algo.Storages
{
	using System;
	using System.Collections.Generic;
	using System.IO;

	using Ecng.Collections;
	using Ecng.Configuration;
	using Ecng.Serialization;
	using Ecng.Trading.BusinessEntities;

	using Microsoft.Practices.Unity;

	public class TradingStorage : ITradingStorage
	{
		/// <summary>
		/// Filled lazily by GetTradeSerializer; the serializer created for a security is reused by
		/// every later trade call for it.
		/// </summary>
		private readonly SynchronizedDictionary<Security, TradeSerializer> _tradeSerializers = new SynchronizedDictionary<Security, TradeSerializer>();
		private readonly SynchronizedDictionary<Security, MarketDepthSerializer> _depthSerializers = new SynchronizedDictionary<Security, MarketDepthSerializer>();

		public TradingStorage(IStorage storage)
		{
			// A null storage is rejected before any list is built over it.
			if (storage == null)
				throw new ArgumentNullException(StringPool.ResolveString(1215180769));

			Storage = storage;
			// Defaults: depth serializers get a limit of 10, and data is rooted in the working
			// directory as it is when the constructor runs.
			MarketDepthMaxDepth = 10;
			BasePath = Directory.GetCurrentDirectory();

			// If the shared container has no IStorage yet, this storage becomes it; otherwise the
			// existing registration is kept, even if it is a different storage.
			if (!ConfigManager.UnityContainer.IsRegistered<IStorage>())
				ConfigManager.UnityContainer.RegisterInstance<IStorage>(storage);

			// Only exchanges and securities are created with BulkLoad on; the other lists keep
			// their default.
			Exchanges = new ExchangeList(storage) { BulkLoad = true };
			Securities = new SecurityList(storage) { BulkLoad = true };
			MyTrades = new MyTradeList(storage);
			Orders = new OrderList(storage);
			OrderFails = new OrderFailList(storage);
			Portfolios = new PortfolioList(storage);
			Positions = new PositionList(storage);
			Strategies = new StrategyInfoList(storage);
		}

		public IStorage Storage { get; private set; }

		public virtual IStorageEntityList<Exchange> Exchanges { get; private set; }

		public virtual IStorageEntityList<Security> Securities { get; private set; }

		public virtual IStorageEntityList<Portfolio> Portfolios { get; private set; }

		public virtual IStorageEntityList<Position> Positions { get; private set; }

		public virtual IStorageEntityList<MyTrade> MyTrades { get; private set; }

		public virtual IStorageEntityList<Order> Orders { get; private set; }

		public virtual IStorageEntityList<OrderFail> OrderFails { get; private set; }

		public virtual IStrategyInfoList Strategies { get; private set; }

		/// <summary>
		/// Read only when a serializer is first created, so changing it later has no effect on
		/// securities already used.
		/// </summary>
		public string BasePath { get; set; }

		/// <summary>
		/// Like BasePath, this is taken only at the creation of each security's depth serializer.
		/// </summary>
		public int MarketDepthMaxDepth { get; set; }

		public virtual void SaveTrades(Security security, IEnumerable<Trade> trades)
		{
			GetTradeSerializer(security).Save(trades);
		}

		public virtual void SaveMarketDepths(Security security, IEnumerable<MarketDepth> depths)
		{
			GetDepthSerializer(security).Save(depths);
		}

		public virtual IEnumerable<Trade> LoadTrades(Security security, DateTime from, DateTime to)
		{
			return GetTradeSerializer(security).Load(from, to);
		}

		public virtual IEnumerable<MarketDepth> LoadMarketDepths(Security security, DateTime from, DateTime to)
		{
			return GetDepthSerializer(security).Load(from, to);
		}

		public virtual void DeleteTrades(Security security, IEnumerable<Trade> trades)
		{
			GetTradeSerializer(security).Delete(trades);
		}

		public virtual void DeleteMarketDepths(Security security, IEnumerable<MarketDepth> depths)
		{
			GetDepthSerializer(security).Delete(depths);
		}

		public virtual void DeleteTrades(Security security, DateTime from, DateTime to)
		{
			GetTradeSerializer(security).DeleteRange(from, to);
		}

		public virtual void DeleteMarketDepths(Security security, DateTime from, DateTime to)
		{
			GetDepthSerializer(security).DeleteRange(from, to);
		}

		private TradeSerializer GetTradeSerializer(Security security)
		{
			// SafeAdd returns the stored serializer for the security or stores one built by the
			// factory; e.g. SaveTrades then LoadTrades for one security share the same instance.
			return _tradeSerializers.SafeAdd(security, key => new TradeSerializer(key, BasePath));
		}

		private MarketDepthSerializer GetDepthSerializer(Security security)
		{
			// The depth limit current at this moment is fixed into the new serializer.
			return _depthSerializers.SafeAdd(security, key => new MarketDepthSerializer(key, BasePath, MarketDepthMaxDepth));
		}
	}
}
