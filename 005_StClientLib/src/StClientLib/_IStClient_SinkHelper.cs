// Stand-in for the SmartCOM type library's interop declarations (StClientLib): the sink that forwards the server's calls to one handler.
namespace StClientLib
{
	using System;

	/// <summary>
	/// One advised sink: each call invokes the handler set for that event, if any.
	/// </summary>
	internal sealed class _IStClient_SinkHelper : _IStClient
	{
		public int m_dwCookie;
		/// <summary>
		/// Each event has one delegate field, null until the owner assigns it, and because the
		/// fields are public, whoever holds the sink sets them directly.
		/// </summary>
		public _IStClient_ConnectedEventHandler m_ConnectedDelegate;
		public _IStClient_DisconnectedEventHandler m_DisconnectedDelegate;
		public _IStClient_UpdateQuoteEventHandler m_UpdateQuoteDelegate;
		public _IStClient_UpdateBidAskEventHandler m_UpdateBidAskDelegate;
		public _IStClient_AddTickEventHandler m_AddTickDelegate;
		public _IStClient_AddTickHistoryEventHandler m_AddTickHistoryDelegate;
		public _IStClient_AddBarEventHandler m_AddBarDelegate;
		public _IStClient_SetPortfolioEventHandler m_SetPortfolioDelegate;
		public _IStClient_AddTradeEventHandler m_AddTradeDelegate;
		public _IStClient_UpdateOrderEventHandler m_UpdateOrderDelegate;
		public _IStClient_UpdatePositionEventHandler m_UpdatePositionDelegate;
		public _IStClient_AddSymbolEventHandler m_AddSymbolDelegate;
		public _IStClient_OrderSucceededEventHandler m_OrderSucceededDelegate;
		public _IStClient_OrderFailedEventHandler m_OrderFailedDelegate;
		public _IStClient_AddPortfolioEventHandler m_AddPortfolioDelegate;
		public _IStClient_SetSubscribtionCheckReultEventHandler m_SetSubscribtionCheckReultDelegate;
		public _IStClient_SetMyTradeEventHandler m_SetMyTradeDelegate;
		public _IStClient_SetMyOrderEventHandler m_SetMyOrderDelegate;
		public _IStClient_SetMyOpenPosEventHandler m_SetMyOpenPosDelegate;
		public _IStClient_SetMyClosePosEventHandler m_SetMyClosePosDelegate;
		public _IStClient_OrderCancelSucceededEventHandler m_OrderCancelSucceededDelegate;
		public _IStClient_OrderCancelFailedEventHandler m_OrderCancelFailedDelegate;
		public _IStClient_OrderMoveSucceededEventHandler m_OrderMoveSucceededDelegate;
		public _IStClient_OrderMoveFailedEventHandler m_OrderMoveFailedDelegate;

		public void Connected()
		{
			// The null-conditional call reads the field once, so a handler cleared between the
			// check and the call is not invoked as null. With no handler set, the server's call
			// does nothing.
			m_ConnectedDelegate?.Invoke();
		}

		public void Disconnected(string reason)
		{
			// The reason string is passed on as received, null included.
			m_DisconnectedDelegate?.Invoke(reason);
		}

		public void UpdateQuote(string symbol, DateTime datetime, double open, double high, double low, double close, double last, double volume, double size, double bid, double ask, double bidsize, double asksize, double open_int, double go_buy, double go_sell, double go_base, double go_base_backed, double high_limit, double low_limit, int trading_status, double volat, double theor_price)
		{
			// All 23 arguments are passed on in the order they arrive, with nothing converted or
			// checked.
			m_UpdateQuoteDelegate?.Invoke(symbol, datetime, open, high, low, close, last, volume, size, bid, ask, bidsize, asksize, open_int, go_buy, go_sell, go_base, go_base_backed, high_limit, low_limit, trading_status, volat, theor_price);
		}

		public void UpdateBidAsk(string symbol, int row, int nrows, double bid, double bidsize, double ask, double asksize)
		{
			// Row and nrows are forwarded as given, and this sink keeps no count of the rows
			// received.
			m_UpdateBidAskDelegate?.Invoke(symbol, row, nrows, bid, bidsize, ask, asksize);
		}

		public void AddTick(string symbol, DateTime datetime, double price, double volume, string tradeno, StOrder_Action action)
		{
			// The trade action arrives as a StOrder_Action and is passed on without conversion.
			m_AddTickDelegate?.Invoke(symbol, datetime, price, volume, tradeno, action);
		}

		public void AddTickHistory(int row, int nrows, string symbol, DateTime datetime, double price, double volume, string tradeno, StOrder_Action action)
		{
			// History ticks go to their own delegate, separate from AddTick, so handlers can tell
			// them apart.
			m_AddTickHistoryDelegate?.Invoke(row, nrows, symbol, datetime, price, volume, tradeno, action);
		}

		public void AddBar(int row, int nrows, string symbol, StBarInterval interval, DateTime datetime, double open, double high, double low, double close, double volume, double open_int)
		{
			// The bar's interval is forwarded as the StBarInterval the server sent.
			m_AddBarDelegate?.Invoke(row, nrows, symbol, interval, datetime, open, high, low, close, volume, open_int);
		}

		public void SetPortfolio(string portfolio, double cash, double leverage, double comission, double saldo)
		{
			// Portfolio figures pass through as doubles, unrounded.
			m_SetPortfolioDelegate?.Invoke(portfolio, cash, leverage, comission, saldo);
		}

		public void AddTrade(string portfolio, string symbol, string orderid, double price, double amount, DateTime datetime, string tradeno)
		{
			// Trades are forwarded one per call, with their order id and trade number as strings.
			m_AddTradeDelegate?.Invoke(portfolio, symbol, orderid, price, amount, datetime, tradeno);
		}

		public void UpdateOrder(string portfolio, string symbol, StOrder_State state, StOrder_Action action, StOrder_Type type, StOrder_Validity validity, double price, double amount, double stop, double filled, DateTime datetime, string orderid, string orderno, int status_mask, int cookie)
		{
			// The cookie is passed last, as the server gave it, and status_mask is forwarded as an
			// int without being interpreted.
			m_UpdateOrderDelegate?.Invoke(portfolio, symbol, state, action, type, validity, price, amount, stop, filled, datetime, orderid, orderno, status_mask, cookie);
		}

		public void UpdatePosition(string portfolio, string symbol, double avprice, double amount, double planned)
		{
			// Position values are forwarded in the order avprice, amount, planned.
			m_UpdatePositionDelegate?.Invoke(portfolio, symbol, avprice, amount, planned);
		}

		public void AddSymbol(int row, int nrows, string symbol, string short_name, string long_name, string type, int decimals, int lot_size, double punkt, double step, string sec_ext_id, string sec_exch_name, DateTime expiry_date, double days_before_expiry, double strike)
		{
			// The fifteen symbol attributes go through unchanged, including the expiry date and
			// strike.
			m_AddSymbolDelegate?.Invoke(row, nrows, symbol, short_name, long_name, type, decimals, lot_size, punkt, step, sec_ext_id, sec_exch_name, expiry_date, days_before_expiry, strike);
		}

		public void OrderSucceeded(int cookie, string orderid)
		{
			// The cookie comes first here, unlike UpdateOrder, where it comes last.
			m_OrderSucceededDelegate?.Invoke(cookie, orderid);
		}

		public void OrderFailed(int cookie, string orderid, string reason)
		{
			// The failure reason is forwarded along with the cookie and order id.
			m_OrderFailedDelegate?.Invoke(cookie, orderid, reason);
		}

		public void AddPortfolio(int row, int nrows, string portfolioName, string portfolioExch)
		{
			// Each portfolio row carries its name and exchange.
			m_AddPortfolioDelegate?.Invoke(row, nrows, portfolioName, portfolioExch);
		}

		public void SetSubscribtionCheckReult(int result)
		{
			// The result int is forwarded without interpretation.
			m_SetSubscribtionCheckReultDelegate?.Invoke(result);
		}

		public void SetMyTrade(int row, int nrows, string portfolio, string symbol, DateTime datetime, double price, double volume, string tradeno, StOrder_Action buysell, string orderno)
		{
			// The trade side arrives as buysell and is passed on in the same position.
			m_SetMyTradeDelegate?.Invoke(row, nrows, portfolio, symbol, datetime, price, volume, tradeno, buysell, orderno);
		}

		public void SetMyOrder(int row, int nrows, string portfolio, string symbol, StOrder_State state, StOrder_Action action, StOrder_Type type, StOrder_Validity validity, double price, double amount, double stop, double filled, DateTime datetime, string id, string no, int cookie)
		{
			// Carries the same order values as UpdateOrder, prefixed by row and nrows and without
			// status_mask.
			m_SetMyOrderDelegate?.Invoke(row, nrows, portfolio, symbol, state, action, type, validity, price, amount, stop, filled, datetime, id, no, cookie);
		}

		public void SetMyOpenPos(int row, int nrows, string portfolio, string symbol, DateTime dateTime, double price, double volume, StOrder_Action action)
		{
			// Open-position rows are forwarded one at a time.
			m_SetMyOpenPosDelegate?.Invoke(row, nrows, portfolio, symbol, dateTime, price, volume, action);
		}

		public void SetMyClosePos(int row, int nrows, string portfolio, string symbol, double amount, double price_buy, double price_sell, DateTime postime, string order_open, string order_close)
		{
			// Close-position rows include the opening and closing order strings, forwarded as
			// received.
			m_SetMyClosePosDelegate?.Invoke(row, nrows, portfolio, symbol, amount, price_buy, price_sell, postime, order_open, order_close);
		}

		public void OrderCancelSucceeded(string orderid)
		{
			// Each of the four cancel and move outcomes has its own delegate and passes only the
			// order id.
			m_OrderCancelSucceededDelegate?.Invoke(orderid);
		}

		public void OrderCancelFailed(string orderid)
		{
			m_OrderCancelFailedDelegate?.Invoke(orderid);
		}

		public void OrderMoveSucceeded(string orderid)
		{
			m_OrderMoveSucceededDelegate?.Invoke(orderid);
		}

		public void OrderMoveFailed(string orderid)
		{
			m_OrderMoveFailedDelegate?.Invoke(orderid);
		}
	}
}
