// Stand-in for the SmartCOM type library's interop declarations (StClientLib): the event delegates.
namespace StClientLib
{
	using System;

	/// <summary>Handler of the server's Connected event.</summary>
	public delegate void _IStClient_ConnectedEventHandler();

	/// <summary>Handler of the server's Disconnected event.</summary>
	public delegate void _IStClient_DisconnectedEventHandler(string reason);

	/// <summary>Handler of the server's UpdateQuote event.</summary>
	public delegate void _IStClient_UpdateQuoteEventHandler(string symbol, DateTime datetime, double open, double high, double low, double close, double last, double volume, double size, double bid, double ask, double bidsize, double asksize, double open_int, double go_buy, double go_sell, double go_base, double go_base_backed, double high_limit, double low_limit, int trading_status, double volat, double theor_price);

	/// <summary>Handler of the server's UpdateBidAsk event.</summary>
	public delegate void _IStClient_UpdateBidAskEventHandler(string symbol, int row, int nrows, double bid, double bidsize, double ask, double asksize);

	/// <summary>Handler of the server's AddTick event.</summary>
	public delegate void _IStClient_AddTickEventHandler(string symbol, DateTime datetime, double price, double volume, string tradeno, StOrder_Action action);

	/// <summary>Handler of the server's AddTickHistory event.</summary>
	public delegate void _IStClient_AddTickHistoryEventHandler(int row, int nrows, string symbol, DateTime datetime, double price, double volume, string tradeno, StOrder_Action action);

	/// <summary>Handler of the server's AddBar event.</summary>
	public delegate void _IStClient_AddBarEventHandler(int row, int nrows, string symbol, StBarInterval interval, DateTime datetime, double open, double high, double low, double close, double volume, double open_int);

	/// <summary>Handler of the server's SetPortfolio event.</summary>
	public delegate void _IStClient_SetPortfolioEventHandler(string portfolio, double cash, double leverage, double comission, double saldo);

	/// <summary>Handler of the server's AddTrade event.</summary>
	public delegate void _IStClient_AddTradeEventHandler(string portfolio, string symbol, string orderid, double price, double amount, DateTime datetime, string tradeno);

	/// <summary>Handler of the server's UpdateOrder event.</summary>
	public delegate void _IStClient_UpdateOrderEventHandler(string portfolio, string symbol, StOrder_State state, StOrder_Action action, StOrder_Type type, StOrder_Validity validity, double price, double amount, double stop, double filled, DateTime datetime, string orderid, string orderno, int status_mask, int cookie);

	/// <summary>Handler of the server's UpdatePosition event.</summary>
	public delegate void _IStClient_UpdatePositionEventHandler(string portfolio, string symbol, double avprice, double amount, double planned);

	/// <summary>Handler of the server's AddSymbol event.</summary>
	public delegate void _IStClient_AddSymbolEventHandler(int row, int nrows, string symbol, string short_name, string long_name, string type, int decimals, int lot_size, double punkt, double step, string sec_ext_id, string sec_exch_name, DateTime expiry_date, double days_before_expiry, double strike);

	/// <summary>Handler of the server's OrderSucceeded event.</summary>
	public delegate void _IStClient_OrderSucceededEventHandler(int cookie, string orderid);

	/// <summary>Handler of the server's OrderFailed event.</summary>
	public delegate void _IStClient_OrderFailedEventHandler(int cookie, string orderid, string reason);

	/// <summary>Handler of the server's AddPortfolio event.</summary>
	public delegate void _IStClient_AddPortfolioEventHandler(int row, int nrows, string portfolioName, string portfolioExch);

	/// <summary>Handler of the server's SetSubscribtionCheckReult event.</summary>
	public delegate void _IStClient_SetSubscribtionCheckReultEventHandler(int result);

	/// <summary>Handler of the server's SetMyTrade event.</summary>
	public delegate void _IStClient_SetMyTradeEventHandler(int row, int nrows, string portfolio, string symbol, DateTime datetime, double price, double volume, string tradeno, StOrder_Action buysell, string orderno);

	/// <summary>Handler of the server's SetMyOrder event.</summary>
	public delegate void _IStClient_SetMyOrderEventHandler(int row, int nrows, string portfolio, string symbol, StOrder_State state, StOrder_Action action, StOrder_Type type, StOrder_Validity validity, double price, double amount, double stop, double filled, DateTime datetime, string id, string no, int cookie);

	/// <summary>Handler of the server's SetMyOpenPos event.</summary>
	public delegate void _IStClient_SetMyOpenPosEventHandler(int row, int nrows, string portfolio, string symbol, DateTime dateTime, double price, double volume, StOrder_Action action);

	/// <summary>Handler of the server's SetMyClosePos event.</summary>
	public delegate void _IStClient_SetMyClosePosEventHandler(int row, int nrows, string portfolio, string symbol, double amount, double price_buy, double price_sell, DateTime postime, string order_open, string order_close);

	/// <summary>Handler of the server's OrderCancelSucceeded event.</summary>
	public delegate void _IStClient_OrderCancelSucceededEventHandler(string orderid);

	/// <summary>Handler of the server's OrderCancelFailed event.</summary>
	public delegate void _IStClient_OrderCancelFailedEventHandler(string orderid);

	/// <summary>Handler of the server's OrderMoveSucceeded event.</summary>
	public delegate void _IStClient_OrderMoveSucceededEventHandler(string orderid);

	/// <summary>Handler of the server's OrderMoveFailed event.</summary>
	public delegate void _IStClient_OrderMoveFailedEventHandler(string orderid);
}
