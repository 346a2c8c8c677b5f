// Stand-in for the SmartCOM type library's interop declarations (StClientLib): the enums of orders and bars.
namespace StClientLib
{
	/// <summary>Order action.</summary>
	public enum StOrder_Action
	{
		/// <summary>
		/// Members have no explicit values, so each is numbered by its position from 0: Unknown is
		/// 0, and a default StOrder_Action is Unknown.
		/// </summary>
		StOrder_Action_Unknown,
		StOrder_Action_NewBuy,
		StOrder_Action_NewSell,
		StOrder_Action_ChangeBuy,
		StOrder_Action_ChangeSell,
	}

	/// <summary>Order type.</summary>
	public enum StOrder_Type
	{
		StOrder_Type_FOK,
		StOrder_Type_IOC,
		/// <summary>
		/// Numbered by position from 0, StOrder_Type_Stop is 2, and reordering the members would
		/// change every value they stand for.
		/// </summary>
		StOrder_Type_Stop,
		StOrder_Type_StopLimit,
		StOrder_Type_StopMarket,
	}

	/// <summary>Order validity.</summary>
	public enum StOrder_Validity
	{
		StOrder_Validity_Day,
		StOrder_Validity_Gtc,
	}

	/// <summary>Order state.</summary>
	public enum StOrder_State
	{
		/// <summary>
		/// Unknown is 0, the value of a default StOrder_State, and StOrder_State_Filled is 7.
		/// </summary>
		StOrder_State_Unknown,
		StOrder_State_ContragentReject,
		StOrder_State_Submited,
		StOrder_State_Pending,
		StOrder_State_Open,
		StOrder_State_Expired,
		StOrder_State_Cancel,
		StOrder_State_Filled,
		StOrder_State_Partial,
		StOrder_State_ContragentCancel,
		StOrder_State_SystemReject,
		StOrder_State_SystemCancel,
		StOrder_State_NotExecutedBalanceOff,
		StOrder_State_ErrorInBalanceOffOrder,
		StOrder_State_OrderWasNotFoundAsActive,
	}

	/// <summary>Bar interval.</summary>
	public enum StBarInterval
	{
		/// <summary>
		/// By position, Tick is 0 and Month is 11.
		/// </summary>
		StBarInterval_Tick,
		StBarInterval_1Min,
		StBarInterval_5Min,
		StBarInterval_10Min,
		StBarInterval_15Min,
		StBarInterval_30Min,
		StBarInterval_60Min,
		StBarInterval_2Hour,
		StBarInterval_4Hour,
		StBarInterval_Day,
		StBarInterval_Week,
		StBarInterval_Month,
	}
}
