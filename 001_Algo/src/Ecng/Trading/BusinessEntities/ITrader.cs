namespace Ecng.Trading.BusinessEntities
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// A connection to a trading system: its data, its events and its order calls.
	/// </summary>
	public interface ITrader
	{
		event Action<IEnumerable<Portfolio>> NewPortfolios;
		event Action<IEnumerable<Portfolio>> PortfoliosChanged;
		event Action<IEnumerable<Position>> NewPositions;
		event Action<IEnumerable<Position>> PositionsChanged;
		event Action<IEnumerable<Security>> NewSecurities;
		event Action<IEnumerable<Security>> SecuritiesChanged;
		event Action<IEnumerable<Trade>> NewTrades;
		event Action<IEnumerable<MyTrade>> NewMyTrades;
		event Action<IEnumerable<Order>> NewOrders;
		event Action<IEnumerable<Order>> OrdersChanged;
		event Action<IEnumerable<OrderFail>> OrdersFailed;
		event Action<IEnumerable<Order>> NewStopOrders;
		event Action<IEnumerable<Order>> StopOrdersChanged;
		event Action<IEnumerable<OrderFail>> StopOrdersFailed;
		event Action<IEnumerable<MarketDepth>> QuotesChanged;
		event Action Connected;
		event Action Disconnected;
		event Action<Exception> ConnectionError;
		event Action NewDataExported;
		event Action<Exception> ProcessDataError;

		IEnumerable<Security> Securities { get; }
		IEnumerable<Order> Orders { get; }
		IEnumerable<Order> StopOrders { get; }
		IEnumerable<OrderFail> OrderFails { get; }
		IEnumerable<Trade> Trades { get; }
		IEnumerable<MyTrade> MyTrades { get; }
		IEnumerable<Portfolio> Portfolios { get; }
		IEnumerable<Position> Positions { get; }

		/// <summary>The shift of the exchange clock from the local one.</summary>
		TimeSpan MarketTimeOffset { get; set; }

		/// <summary>The exchange clock.</summary>
		DateTime MarketTime { get; }

		bool IsConnected { get; }
		bool IsExportRunning { get; }

		void Connect();
		void Disconnect();
		void Reconnect();
		void StartExport();
		void StopExport();
		void ReStartExport();

		void RegisterPortfolio(Portfolio portfolio);
		void UnRegisterPortfolio(Portfolio portfolio);
		void RegisterSecurity(Security security);
		void UnRegisterSecurity(Security security);
		void RegisterQuotes(Security security);
		void UnRegisterQuotes(Security security);
		void RegisterTrades(Security security);
		void UnRegisterTrades(Security security);

		void RegisterOrder(Order order);
		void ReRegisterOrder(Order oldOrder, Order newOrder);
		Order ReRegisterOrder(Order oldOrder, double price, int volume);
		void CancelOrder(Order order);
		void CancelOrders(bool? isStopOrder, Portfolio portfolio, OrderDirections? direction, string classCode, Security security);

		/// <summary>The position of a portfolio in a security.</summary>
		Position GetPosition(Portfolio portfolio, Security security);

		/// <summary>The one book of a security, updated in place.</summary>
		MarketDepth GetMarketDepth(Security security);
	}
}
