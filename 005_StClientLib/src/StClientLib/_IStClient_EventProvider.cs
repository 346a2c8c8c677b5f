// Stand-in for the SmartCOM type library's interop declarations (StClientLib): the event interface's side of the event provider.
namespace StClientLib
{
	/// <summary>
	/// Maps the events of <see cref="_IStClient_Event"/> to the provider's add and remove methods.
	/// </summary>
	internal sealed partial class _IStClient_EventProvider
	{
		/// <summary>
		/// The events are implemented explicitly, so they are reached only through an
		/// _IStClient_Event reference. Each accessor passes the handler unchanged to the matching
		/// add_ or remove_ method and keeps nothing itself.
		/// </summary>
		event _IStClient_ConnectedEventHandler _IStClient_Event.Connected
		{
			add { add_Connected(value); }
			remove { remove_Connected(value); }
		}

		/// <summary>
		/// Disconnected handlers receive the reason string the server passes.
		/// </summary>
		event _IStClient_DisconnectedEventHandler _IStClient_Event.Disconnected
		{
			add { add_Disconnected(value); }
			remove { remove_Disconnected(value); }
		}

		/// <summary>
		/// The UpdateQuote handler receives the 23 values that _IStClient.UpdateQuote is called
		/// with.
		/// </summary>
		event _IStClient_UpdateQuoteEventHandler _IStClient_Event.UpdateQuote
		{
			add { add_UpdateQuote(value); }
			remove { remove_UpdateQuote(value); }
		}

		event _IStClient_UpdateBidAskEventHandler _IStClient_Event.UpdateBidAsk
		{
			add { add_UpdateBidAsk(value); }
			remove { remove_UpdateBidAsk(value); }
		}

		event _IStClient_AddTickEventHandler _IStClient_Event.AddTick
		{
			add { add_AddTick(value); }
			remove { remove_AddTick(value); }
		}

		/// <summary>
		/// AddTickHistory is a separate event from AddTick, so history rows and live ticks go to
		/// different handlers.
		/// </summary>
		event _IStClient_AddTickHistoryEventHandler _IStClient_Event.AddTickHistory
		{
			add { add_AddTickHistory(value); }
			remove { remove_AddTickHistory(value); }
		}

		/// <summary>
		/// AddBar handlers receive the bar's StBarInterval along with its prices, volume and open
		/// interest.
		/// </summary>
		event _IStClient_AddBarEventHandler _IStClient_Event.AddBar
		{
			add { add_AddBar(value); }
			remove { remove_AddBar(value); }
		}

		event _IStClient_SetPortfolioEventHandler _IStClient_Event.SetPortfolio
		{
			add { add_SetPortfolio(value); }
			remove { remove_SetPortfolio(value); }
		}

		event _IStClient_AddTradeEventHandler _IStClient_Event.AddTrade
		{
			add { add_AddTrade(value); }
			remove { remove_AddTrade(value); }
		}

		/// <summary>
		/// UpdateOrder handlers get the order's cookie last, the same value that is passed first to
		/// OrderSucceeded and OrderFailed handlers.
		/// </summary>
		event _IStClient_UpdateOrderEventHandler _IStClient_Event.UpdateOrder
		{
			add { add_UpdateOrder(value); }
			remove { remove_UpdateOrder(value); }
		}

		event _IStClient_UpdatePositionEventHandler _IStClient_Event.UpdatePosition
		{
			add { add_UpdatePosition(value); }
			remove { remove_UpdatePosition(value); }
		}

		event _IStClient_AddSymbolEventHandler _IStClient_Event.AddSymbol
		{
			add { add_AddSymbol(value); }
			remove { remove_AddSymbol(value); }
		}

		/// <summary>
		/// OrderSucceeded and OrderFailed are separate events, so a caller needs both to see either
		/// outcome reported through them.
		/// </summary>
		event _IStClient_OrderSucceededEventHandler _IStClient_Event.OrderSucceeded
		{
			add { add_OrderSucceeded(value); }
			remove { remove_OrderSucceeded(value); }
		}

		event _IStClient_OrderFailedEventHandler _IStClient_Event.OrderFailed
		{
			add { add_OrderFailed(value); }
			remove { remove_OrderFailed(value); }
		}

		event _IStClient_AddPortfolioEventHandler _IStClient_Event.AddPortfolio
		{
			add { add_AddPortfolio(value); }
			remove { remove_AddPortfolio(value); }
		}

		/// <summary>
		/// The event keeps the name SetSubscribtionCheckReult, which its handler type and its add_
		/// and remove_ methods repeat letter for letter.
		/// </summary>
		event _IStClient_SetSubscribtionCheckReultEventHandler _IStClient_Event.SetSubscribtionCheckReult
		{
			add { add_SetSubscribtionCheckReult(value); }
			remove { remove_SetSubscribtionCheckReult(value); }
		}

		event _IStClient_SetMyTradeEventHandler _IStClient_Event.SetMyTrade
		{
			add { add_SetMyTrade(value); }
			remove { remove_SetMyTrade(value); }
		}

		/// <summary>
		/// SetMyOrder handlers receive row and nrows first, like the other row-based SetMy events.
		/// </summary>
		event _IStClient_SetMyOrderEventHandler _IStClient_Event.SetMyOrder
		{
			add { add_SetMyOrder(value); }
			remove { remove_SetMyOrder(value); }
		}

		event _IStClient_SetMyOpenPosEventHandler _IStClient_Event.SetMyOpenPos
		{
			add { add_SetMyOpenPos(value); }
			remove { remove_SetMyOpenPos(value); }
		}

		event _IStClient_SetMyClosePosEventHandler _IStClient_Event.SetMyClosePos
		{
			add { add_SetMyClosePos(value); }
			remove { remove_SetMyClosePos(value); }
		}

		/// <summary>
		/// The four cancel and move events here each forward a handler that receives only an order
		/// id.
		/// </summary>
		event _IStClient_OrderCancelSucceededEventHandler _IStClient_Event.OrderCancelSucceeded
		{
			add { add_OrderCancelSucceeded(value); }
			remove { remove_OrderCancelSucceeded(value); }
		}

		event _IStClient_OrderCancelFailedEventHandler _IStClient_Event.OrderCancelFailed
		{
			add { add_OrderCancelFailed(value); }
			remove { remove_OrderCancelFailed(value); }
		}

		event _IStClient_OrderMoveSucceededEventHandler _IStClient_Event.OrderMoveSucceeded
		{
			add { add_OrderMoveSucceeded(value); }
			remove { remove_OrderMoveSucceeded(value); }
		}

		event _IStClient_OrderMoveFailedEventHandler _IStClient_Event.OrderMoveFailed
		{
			add { add_OrderMoveFailed(value); }
			remove { remove_OrderMoveFailed(value); }
		}
	}
}
