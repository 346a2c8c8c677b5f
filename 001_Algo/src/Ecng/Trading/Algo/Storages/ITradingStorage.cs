namespace Ecng.Trading.Algo.Storages
{
	using System;
	using System.Collections.Generic;

	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// Хранимый список сущностей.
	/// </summary>
	public interface IStorageEntityList<T> : IEnumerable<T>
	{
		/// <summary>
		/// Сохранить сущность или заменить сохраненную.
		/// </summary>
		void Save(T entity);
	}

	/// <summary>
	/// Хранимые стратегии.
	/// </summary>
	public interface IStrategyInfoList : IStorageEntityList<StrategyInfo>
	{
		/// <summary>
		/// Загрузить информацию о стратегии по ее идентификатору.
		/// </summary>
		StrategyInfo LoadByStrategyId(Guid strategyId);

		/// <summary>
		/// Добавить информацию о стратегии.
		/// </summary>
		void Add(StrategyInfo info);
	}

	/// <summary>
	/// Хранилище сущностей, тиков и стаканов.
	/// </summary>
	public interface ITradingStorage
	{
		/// <summary>
		/// Инструменты.
		/// </summary>
		IStorageEntityList<Security> Securities { get; }
		/// <summary>
		/// Портфели.
		/// </summary>
		IStorageEntityList<Portfolio> Portfolios { get; }
		/// <summary>
		/// Позиции.
		/// </summary>
		IStorageEntityList<Position> Positions { get; }
		/// <summary>
		/// Собственные сделки.
		/// </summary>
		IStorageEntityList<MyTrade> MyTrades { get; }
		/// <summary>
		/// Заявки.
		/// </summary>
		IStorageEntityList<Order> Orders { get; }
		/// <summary>
		/// Ошибки заявок.
		/// </summary>
		IStorageEntityList<OrderFail> OrderFails { get; }
		/// <summary>
		/// Стратегии.
		/// </summary>
		IStrategyInfoList Strategies { get; }

		/// <summary>
		/// Сохранить тиковые сделки инструмента.
		/// </summary>
		void SaveTrades(Security security, IEnumerable<Trade> trades);
		/// <summary>
		/// Сохранить стаканы инструмента.
		/// </summary>
		void SaveMarketDepths(Security security, IEnumerable<MarketDepth> depths);
		/// <summary>
		/// Загрузить тиковые сделки инструмента за период.
		/// </summary>
		IEnumerable<Trade> LoadTrades(Security security, DateTime from, DateTime to);
		/// <summary>
		/// Загрузить стаканы инструмента за период.
		/// </summary>
		IEnumerable<MarketDepth> LoadMarketDepths(Security security, DateTime from, DateTime to);
	}

	/// <summary>
	/// Виды данных шлюза, которые записывает монитор хранилища.
	/// </summary>
	[Flags]
	public enum TraderStorageFilters
	{
		/// <summary>
		/// Новые инструменты.
		/// </summary>
		NewSecurity = 1,
		/// <summary>
		/// Изменения инструментов.
		/// </summary>
		SecurityChanged = 2,
		/// <summary>
		/// Новые заявки.
		/// </summary>
		NewOrder = 4,
		/// <summary>
		/// Изменения заявок.
		/// </summary>
		OrderChanged = 8,
		/// <summary>
		/// Ошибки заявок.
		/// </summary>
		OrderFailed = 16,
		/// <summary>
		/// Новые сделки.
		/// </summary>
		NewTrade = 32,
		/// <summary>
		/// Новые собственные сделки.
		/// </summary>
		NewMyTrade = 64,
		/// <summary>
		/// Новые позиции.
		/// </summary>
		NewPosition = 128,
		/// <summary>
		/// Изменения позиций.
		/// </summary>
		PositionChanged = 256,
		/// <summary>
		/// Новые портфели.
		/// </summary>
		NewPortfolio = 512,
		/// <summary>
		/// Изменения портфелей.
		/// </summary>
		PortfolioChanged = 1024,
		/// <summary>
		/// Изменения стаканов.
		/// </summary>
		QuotesChanged = 2048,
	}
}
