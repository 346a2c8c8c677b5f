namespace StockSharp.BusinessEntities
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// A connection to a trading system: its entities, subscriptions and events.
	/// </summary>
	public interface ITrader : IDisposable
	{
		/// <summary>
		/// Raised when the connection is made.
		/// </summary>
		event Action Connected;

		/// <summary>
		/// Raised when the connection is closed.
		/// </summary>
		event Action Disconnected;

		/// <summary>
		/// Raised for new securities.
		/// </summary>
		event Action<IEnumerable<Security>> NewSecurities;

		/// <summary>
		/// Raised when securities change.
		/// </summary>
		event Action<IEnumerable<Security>> SecuritiesChanged;

		/// <summary>
		/// Raised for new tick trades.
		/// </summary>
		event Action<IEnumerable<Trade>> NewTrades;

		/// <summary>
		/// Raised for new own trades.
		/// </summary>
		event Action<IEnumerable<MyTrade>> NewMyTrades;

		/// <summary>
		/// Raised for new orders.
		/// </summary>
		event Action<IEnumerable<Order>> NewOrders;

		/// <summary>
		/// Raised when orders change.
		/// </summary>
		event Action<IEnumerable<Order>> OrdersChanged;

		/// <summary>
		/// Raised for refused orders.
		/// </summary>
		event Action<IEnumerable<OrderFail>> OrdersFailed;

		/// <summary>
		/// Raised for new stop orders.
		/// </summary>
		event Action<IEnumerable<Order>> NewStopOrders;

		/// <summary>
		/// Raised when stop orders change.
		/// </summary>
		event Action<IEnumerable<Order>> StopOrdersChanged;

		/// <summary>
		/// Raised for refused stop orders.
		/// </summary>
		event Action<IEnumerable<OrderFail>> StopOrdersFailed;

		/// <summary>
		/// Raised when order books change.
		/// </summary>
		event Action<IEnumerable<MarketDepth>> QuotesChanged;

		/// <summary>
		/// Raised when portfolios change.
		/// </summary>
		event Action<IEnumerable<Portfolio>> PortfoliosChanged;

		/// <summary>
		/// Raised when positions change.
		/// </summary>
		event Action<IEnumerable<Position>> PositionsChanged;

		/// <summary>
		/// Raised as market time goes on.
		/// </summary>
		event Action MarketTimeChanged;

		/// <summary>
		/// All securities received.
		/// </summary>
		IEnumerable<Security> Securities { get; }

		/// <summary>
		/// All own trades.
		/// </summary>
		IEnumerable<MyTrade> MyTrades { get; }

		/// <summary>
		/// Securities registered for level1.
		/// </summary>
		IEnumerable<Security> RegisteredSecurities { get; }

		/// <summary>
		/// Securities registered for tick trades.
		/// </summary>
		IEnumerable<Security> RegisteredTrades { get; }

		/// <summary>
		/// Securities registered for order books.
		/// </summary>
		IEnumerable<Security> RegisteredMarketDepths { get; }

		/// <summary>
		/// The market's time.
		/// </summary>
		DateTime MarketTime { get; }

		/// <summary>
		/// Whether the export is started.
		/// </summary>
		bool IsExportStarted { get; }

		/// <summary>
		/// Start the export of data.
		/// </summary>
		void StartExport();

		/// <summary>
		/// Connect.
		/// </summary>
		void Connect();

		/// <summary>
		/// Disconnect.
		/// </summary>
		void Disconnect();

		/// <summary>
		/// Subscribe to level1 of the security.
		/// </summary>
		void RegisterSecurity(Security security);

		/// <summary>
		/// Unsubscribe from level1 of the security.
		/// </summary>
		void UnRegisterSecurity(Security security);

		/// <summary>
		/// Subscribe to tick trades of the security.
		/// </summary>
		void RegisterTrades(Security security);

		/// <summary>
		/// Unsubscribe from tick trades of the security.
		/// </summary>
		void UnRegisterTrades(Security security);

		/// <summary>
		/// Subscribe to the order book of the security.
		/// </summary>
		void RegisterMarketDepth(Security security);

		/// <summary>
		/// Unsubscribe from the order book of the security.
		/// </summary>
		void UnRegisterMarketDepth(Security security);

		/// <summary>
		/// Register an order.
		/// </summary>
		void RegisterOrder(Order order);

		/// <summary>
		/// Cancel an order.
		/// </summary>
		void CancelOrder(Order order);
	}
}
