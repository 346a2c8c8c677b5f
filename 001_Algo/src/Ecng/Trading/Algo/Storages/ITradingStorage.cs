namespace Ecng.Trading.Algo.Storages
{
	using System;
	using System.Collections.Generic;

	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// A stored list of entities.
	/// </summary>
	public interface IStorageEntityList<T> : IEnumerable<T>
	{
		/// <summary>Stores or replaces the entity.</summary>
		void Save(T entity);
	}

	/// <summary>
	/// The stored strategies.
	/// </summary>
	public interface IStrategyInfoList : IStorageEntityList<StrategyInfo>
	{
		StrategyInfo LoadByStrategyId(Guid strategyId);

		void Add(StrategyInfo info);
	}

	/// <summary>
	/// A storage of entities, ticks and books.
	/// </summary>
	public interface ITradingStorage
	{
		IStorageEntityList<Security> Securities { get; }
		IStorageEntityList<Portfolio> Portfolios { get; }
		IStorageEntityList<Position> Positions { get; }
		IStorageEntityList<MyTrade> MyTrades { get; }
		IStorageEntityList<Order> Orders { get; }
		IStorageEntityList<OrderFail> OrderFails { get; }
		IStrategyInfoList Strategies { get; }

		void SaveTrades(Security security, IEnumerable<Trade> trades);
		void SaveMarketDepths(Security security, IEnumerable<MarketDepth> depths);
		IEnumerable<Trade> LoadTrades(Security security, DateTime from, DateTime to);
		IEnumerable<MarketDepth> LoadMarketDepths(Security security, DateTime from, DateTime to);
	}

	/// <summary>
	/// The kinds of trader data a storage monitor records.
	/// </summary>
	[Flags]
	public enum TraderStorageFilters
	{
		NewSecurity = 1,
		SecurityChanged = 2,
		NewOrder = 4,
		OrderChanged = 8,
		OrderFailed = 16,
		NewTrade = 32,
		NewMyTrade = 64,
		NewPosition = 128,
		PositionChanged = 256,
		NewPortfolio = 512,
		PortfolioChanged = 1024,
		QuotesChanged = 2048,
	}
}
