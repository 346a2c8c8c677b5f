// Stand-in for the SmartCOM type library's interop declarations (StClientLib): the sink interface the server calls and the event interface it exposes.
namespace StClientLib
{
	using System;

	/// <summary>
	/// The sink interface: the server calls one method per event on every advised sink.
	/// </summary>
	[System.Runtime.InteropServices.Guid("858553d8-9bbb-4183-bb13-7805a12fec9c")]
	public interface _IStClient
	{
		/// <summary>
		/// Calls carry all their data as arguments and return nothing, so a sink cannot answer the
		/// server through them.
		/// </summary>
		void Connected();
		void Disconnected(string reason);
		/// <summary>
		/// One call delivers the whole quote of a symbol as 23 values, from prices and sizes to
		/// limits, trading status, volatility and theoretical price.
		/// </summary>
		void UpdateQuote(string symbol, DateTime datetime, double open, double high, double low, double close, double last, double volume, double size, double bid, double ask, double bidsize, double asksize, double open_int, double go_buy, double go_sell, double go_base, double go_base_backed, double high_limit, double low_limit, int trading_status, double volat, double theor_price);
		/// <summary>
		/// Here row and nrows follow the symbol, while the other row-based calls put them first.
		/// </summary>
		void UpdateBidAsk(string symbol, int row, int nrows, double bid, double bidsize, double ask, double asksize);
		void AddTick(string symbol, DateTime datetime, double price, double volume, string tradeno, StOrder_Action action);
		/// <summary>
		/// Takes the same values as AddTick, with row and nrows added in front.
		/// </summary>
		void AddTickHistory(int row, int nrows, string symbol, DateTime datetime, double price, double volume, string tradeno, StOrder_Action action);
		void AddBar(int row, int nrows, string symbol, StBarInterval interval, DateTime datetime, double open, double high, double low, double close, double volume, double open_int);
		void SetPortfolio(string portfolio, double cash, double leverage, double comission, double saldo);
		void AddTrade(string portfolio, string symbol, string orderid, double price, double amount, DateTime datetime, string tradeno);
		/// <summary>
		/// The cookie here is the same int argument that OrderSucceeded and OrderFailed pass first
		/// and SetMyOrder passes last.
		/// </summary>
		void UpdateOrder(string portfolio, string symbol, StOrder_State state, StOrder_Action action, StOrder_Type type, StOrder_Validity validity, double price, double amount, double stop, double filled, DateTime datetime, string orderid, string orderno, int status_mask, int cookie);
		void UpdatePosition(string portfolio, string symbol, double avprice, double amount, double planned);
		/// <summary>
		/// Besides the names, carries decimals, lot size, punkt, step, expiry date and strike for
		/// one symbol.
		/// </summary>
		void AddSymbol(int row, int nrows, string symbol, string short_name, string long_name, string type, int decimals, int lot_size, double punkt, double step, string sec_ext_id, string sec_exch_name, DateTime expiry_date, double days_before_expiry, double strike);
		void OrderSucceeded(int cookie, string orderid);
		/// <summary>
		/// Adds a reason string to the cookie and order id that OrderSucceeded carries.
		/// </summary>
		void OrderFailed(int cookie, string orderid, string reason);
		/// <summary>
		/// Lists portfolios one row at a time, with the portfolio name and its exchange.
		/// </summary>
		void AddPortfolio(int row, int nrows, string portfolioName, string portfolioExch);
		void SetSubscribtionCheckReult(int result);
		/// <summary>
		/// Row-based like the other SetMy calls: row and nrows come first, then one record.
		/// </summary>
		void SetMyTrade(int row, int nrows, string portfolio, string symbol, DateTime datetime, double price, double volume, string tradeno, StOrder_Action buysell, string orderno);
		void SetMyOrder(int row, int nrows, string portfolio, string symbol, StOrder_State state, StOrder_Action action, StOrder_Type type, StOrder_Validity validity, double price, double amount, double stop, double filled, DateTime datetime, string id, string no, int cookie);
		void SetMyOpenPos(int row, int nrows, string portfolio, string symbol, DateTime dateTime, double price, double volume, StOrder_Action action);
		void SetMyClosePos(int row, int nrows, string portfolio, string symbol, double amount, double price_buy, double price_sell, DateTime postime, string order_open, string order_close);
		/// <summary>
		/// The cancel and move outcomes carry only the order id, unlike OrderSucceeded and
		/// OrderFailed, which also carry the cookie.
		/// </summary>
		void OrderCancelSucceeded(string orderid);
		void OrderCancelFailed(string orderid);
		void OrderMoveSucceeded(string orderid);
		void OrderMoveFailed(string orderid);
	}

	/// <summary>
	/// The server's events.
	/// </summary>
	public interface _IStClient_Event
	{
		/// <summary>
		/// Each event has the name of an _IStClient method, with a handler type named after it.
		/// </summary>
		event _IStClient_ConnectedEventHandler Connected;
		event _IStClient_DisconnectedEventHandler Disconnected;
		event _IStClient_UpdateQuoteEventHandler UpdateQuote;
		event _IStClient_UpdateBidAskEventHandler UpdateBidAsk;
		event _IStClient_AddTickEventHandler AddTick;
		event _IStClient_AddTickHistoryEventHandler AddTickHistory;
		event _IStClient_AddBarEventHandler AddBar;
		event _IStClient_SetPortfolioEventHandler SetPortfolio;
		event _IStClient_AddTradeEventHandler AddTrade;
		event _IStClient_UpdateOrderEventHandler UpdateOrder;
		event _IStClient_UpdatePositionEventHandler UpdatePosition;
		event _IStClient_AddSymbolEventHandler AddSymbol;
		event _IStClient_OrderSucceededEventHandler OrderSucceeded;
		event _IStClient_OrderFailedEventHandler OrderFailed;
		event _IStClient_AddPortfolioEventHandler AddPortfolio;
		event _IStClient_SetSubscribtionCheckReultEventHandler SetSubscribtionCheckReult;
		event _IStClient_SetMyTradeEventHandler SetMyTrade;
		event _IStClient_SetMyOrderEventHandler SetMyOrder;
		event _IStClient_SetMyOpenPosEventHandler SetMyOpenPos;
		event _IStClient_SetMyClosePosEventHandler SetMyClosePos;
		event _IStClient_OrderCancelSucceededEventHandler OrderCancelSucceeded;
		event _IStClient_OrderCancelFailedEventHandler OrderCancelFailed;
		event _IStClient_OrderMoveSucceededEventHandler OrderMoveSucceeded;
		event _IStClient_OrderMoveFailedEventHandler OrderMoveFailed;
	}
}
