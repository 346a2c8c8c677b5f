namespace Ecng.Trading.BusinessEntities
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Подключение к торговой системе: ее данные, события и вызовы работы с заявками.
	/// </summary>
	public interface ITrader
	{
		/// <summary>
		/// Событие появления новых портфелей.
		/// </summary>
		event Action<IEnumerable<Portfolio>> NewPortfolios;
		/// <summary>
		/// Событие изменения портфелей.
		/// </summary>
		event Action<IEnumerable<Portfolio>> PortfoliosChanged;
		/// <summary>
		/// Событие появления новых позиций.
		/// </summary>
		event Action<IEnumerable<Position>> NewPositions;
		/// <summary>
		/// Событие изменения позиций.
		/// </summary>
		event Action<IEnumerable<Position>> PositionsChanged;
		/// <summary>
		/// Событие появления новых инструментов.
		/// </summary>
		event Action<IEnumerable<Security>> NewSecurities;
		/// <summary>
		/// Событие изменения инструментов.
		/// </summary>
		event Action<IEnumerable<Security>> SecuritiesChanged;
		/// <summary>
		/// Событие появления новых сделок.
		/// </summary>
		event Action<IEnumerable<Trade>> NewTrades;
		/// <summary>
		/// Событие появления новых собственных сделок.
		/// </summary>
		event Action<IEnumerable<MyTrade>> NewMyTrades;
		/// <summary>
		/// Событие появления новых заявок.
		/// </summary>
		event Action<IEnumerable<Order>> NewOrders;
		/// <summary>
		/// Событие изменения заявок.
		/// </summary>
		event Action<IEnumerable<Order>> OrdersChanged;
		/// <summary>
		/// Событие ошибок заявок.
		/// </summary>
		event Action<IEnumerable<OrderFail>> OrdersFailed;
		/// <summary>
		/// Событие появления новых стоп-заявок.
		/// </summary>
		event Action<IEnumerable<Order>> NewStopOrders;
		/// <summary>
		/// Событие изменения стоп-заявок.
		/// </summary>
		event Action<IEnumerable<Order>> StopOrdersChanged;
		/// <summary>
		/// Событие ошибок стоп-заявок.
		/// </summary>
		event Action<IEnumerable<OrderFail>> StopOrdersFailed;
		/// <summary>
		/// Событие изменения стаканов.
		/// </summary>
		event Action<IEnumerable<MarketDepth>> QuotesChanged;
		/// <summary>
		/// Событие успешного подключения.
		/// </summary>
		event Action Connected;
		/// <summary>
		/// Событие успешного отключения.
		/// </summary>
		event Action Disconnected;
		/// <summary>
		/// Событие ошибки подключения.
		/// </summary>
		event Action<Exception> ConnectionError;
		/// <summary>
		/// Событие получения новых данных экспорта.
		/// </summary>
		event Action NewDataExported;
		/// <summary>
		/// Событие ошибки обработки данных.
		/// </summary>
		event Action<Exception> ProcessDataError;

		/// <summary>
		/// Все инструменты.
		/// </summary>
		IEnumerable<Security> Securities { get; }
		/// <summary>
		/// Все заявки, кроме стоп-заявок.
		/// </summary>
		IEnumerable<Order> Orders { get; }
		/// <summary>
		/// Все стоп-заявки.
		/// </summary>
		IEnumerable<Order> StopOrders { get; }
		/// <summary>
		/// Все ошибки заявок.
		/// </summary>
		IEnumerable<OrderFail> OrderFails { get; }
		/// <summary>
		/// Все сделки.
		/// </summary>
		IEnumerable<Trade> Trades { get; }
		/// <summary>
		/// Все собственные сделки.
		/// </summary>
		IEnumerable<MyTrade> MyTrades { get; }
		/// <summary>
		/// Все портфели.
		/// </summary>
		IEnumerable<Portfolio> Portfolios { get; }
		/// <summary>
		/// Все позиции.
		/// </summary>
		IEnumerable<Position> Positions { get; }

		/// <summary>
		/// Смещение биржевого времени относительно локального.
		/// </summary>
		TimeSpan MarketTimeOffset { get; set; }

		/// <summary>
		/// Биржевое время.
		/// </summary>
		DateTime MarketTime { get; }

		/// <summary>
		/// Установлено ли подключение.
		/// </summary>
		bool IsConnected { get; }
		/// <summary>
		/// Запущен ли экспорт.
		/// </summary>
		bool IsExportRunning { get; }

		/// <summary>
		/// Подключиться к торговой системе.
		/// </summary>
		void Connect();
		/// <summary>
		/// Отключиться от торговой системы.
		/// </summary>
		void Disconnect();
		/// <summary>
		/// Переподключиться к торговой системе.
		/// </summary>
		void Reconnect();
		/// <summary>
		/// Запустить экспорт данных.
		/// </summary>
		void StartExport();
		/// <summary>
		/// Остановить экспорт данных.
		/// </summary>
		void StopExport();
		/// <summary>
		/// Перезапустить экспорт данных.
		/// </summary>
		void ReStartExport();

		/// <summary>
		/// Начать получать новую информацию по портфелю.
		/// </summary>
		void RegisterPortfolio(Portfolio portfolio);
		/// <summary>
		/// Остановить получение новой информации по портфелю.
		/// </summary>
		void UnRegisterPortfolio(Portfolio portfolio);
		/// <summary>
		/// Начать получать новую информацию по инструменту.
		/// </summary>
		void RegisterSecurity(Security security);
		/// <summary>
		/// Остановить получение новой информации по инструменту.
		/// </summary>
		void UnRegisterSecurity(Security security);
		/// <summary>
		/// Начать получать котировки (стакан) по инструменту.
		/// </summary>
		void RegisterQuotes(Security security);
		/// <summary>
		/// Остановить получение котировок по инструменту.
		/// </summary>
		void UnRegisterQuotes(Security security);
		/// <summary>
		/// Начать получать сделки по инструменту.
		/// </summary>
		void RegisterTrades(Security security);
		/// <summary>
		/// Остановить получение сделок по инструменту.
		/// </summary>
		void UnRegisterTrades(Security security);

		/// <summary>
		/// Зарегистрировать заявку.
		/// </summary>
		void RegisterOrder(Order order);
		/// <summary>
		/// Перерегистрировать заявку: заменить старую заявку новой.
		/// </summary>
		void ReRegisterOrder(Order oldOrder, Order newOrder);
		/// <summary>
		/// Перерегистрировать заявку копией старой с новыми ценой и объемом.
		/// </summary>
		/// <returns>Новая заявка.</returns>
		Order ReRegisterOrder(Order oldOrder, double price, int volume);
		/// <summary>
		/// Снять заявку.
		/// </summary>
		void CancelOrder(Order order);
		/// <summary>
		/// Снять активные заявки, подходящие под все заданные фильтры.
		/// </summary>
		void CancelOrders(bool? isStopOrder, Portfolio portfolio, OrderDirections? direction, string classCode, Security security);

		/// <summary>
		/// Позиция портфеля по инструменту.
		/// </summary>
		Position GetPosition(Portfolio portfolio, Security security);

		/// <summary>
		/// Единственный стакан инструмента, обновляемый на месте.
		/// </summary>
		MarketDepth GetMarketDepth(Security security);
	}
}
