/*
 * Translates order data between the StClientLib enums and the Ecng.Trading business entities
 * through stateless extension methods. The conversions run both ways: client states, actions and
 * types become finished flags, directions and order types, and outgoing orders become client types
 * and actions. Only ResolveAction consults outside data, asking the trader for the current
 * position so a Micex order can be marked as opening or changing a position.
 */
using System;
using System.Security.Cryptography;

internal static class OrderConversions
{
	/// <summary>
	/// Treats Unknown and the three balance-off and not-found states as finished, and every other
	/// state, including any later-added value, as still active.
	/// </summary>
	public static bool IsFinished(this StClientLib.StOrder_State state)
	{
		return state switch
		{
			StClientLib.StOrder_State.StOrder_State_Unknown => true, 
			StClientLib.StOrder_State.StOrder_State_NotExecutedBalanceOff => true, 
			StClientLib.StOrder_State.StOrder_State_ErrorInBalanceOffOrder => true, 
			StClientLib.StOrder_State.StOrder_State_OrderWasNotFoundAsActive => true, 
			_ => false, 
		};
	}

	/// <summary>
	/// Both the New and the Change actions carry a direction. Unknown gives null rather than an
	/// exception, so callers must handle a missing direction.
	/// </summary>
	public static Ecng.Trading.BusinessEntities.OrderDirections? ToNullableDirection(this StClientLib.StOrder_Action action)
	{
		return action switch
		{
			StClientLib.StOrder_Action.StOrder_Action_NewBuy => new Ecng.Trading.BusinessEntities.OrderDirections?(Ecng.Trading.BusinessEntities.OrderDirections.Buy), 
			StClientLib.StOrder_Action.StOrder_Action_NewSell => new Ecng.Trading.BusinessEntities.OrderDirections?(Ecng.Trading.BusinessEntities.OrderDirections.Sell), 
			StClientLib.StOrder_Action.StOrder_Action_ChangeSell => new Ecng.Trading.BusinessEntities.OrderDirections?(Ecng.Trading.BusinessEntities.OrderDirections.Sell), 
			StClientLib.StOrder_Action.StOrder_Action_ChangeBuy => new Ecng.Trading.BusinessEntities.OrderDirections?(Ecng.Trading.BusinessEntities.OrderDirections.Buy), 
			StClientLib.StOrder_Action.StOrder_Action_Unknown => null, 
			_ => throw new ArgumentOutOfRangeException("action", action, "Неизвестное состояние заявки из STS."), 
		};
	}

	/// <summary>
	/// A conditional order with zero price becomes StopMarket, and any nonzero price becomes
	/// StopLimit. Other order types throw.
	/// </summary>
	public static StClientLib.StOrder_Type ToClientType(this Ecng.Trading.BusinessEntities.Order order)
	{
		if (order == null)
		{
			throw new ArgumentNullException("newOrder");
		}
		return order.Type switch
		{
			Ecng.Trading.BusinessEntities.OrderTypes.Limit => StClientLib.StOrder_Type.StOrder_Type_FOK, 
			Ecng.Trading.BusinessEntities.OrderTypes.Market => StClientLib.StOrder_Type.StOrder_Type_IOC, 
			Ecng.Trading.BusinessEntities.OrderTypes.Conditional => (!(order.Price != 0)) ? StClientLib.StOrder_Type.StOrder_Type_StopMarket : StClientLib.StOrder_Type.StOrder_Type_StopLimit, 
			_ => throw new ArgumentOutOfRangeException("newOrder"), 
		};
	}

	/// <summary>
	/// This is the reverse of ToClientType, but it loses information because both stop types
	/// collapse to Conditional.
	/// </summary>
	public static Ecng.Trading.BusinessEntities.OrderTypes ToOrderTypes(this StClientLib.StOrder_Type type)
	{
		return type switch
		{
			StClientLib.StOrder_Type.StOrder_Type_IOC => Ecng.Trading.BusinessEntities.OrderTypes.Market, 
			StClientLib.StOrder_Type.StOrder_Type_FOK => Ecng.Trading.BusinessEntities.OrderTypes.Limit, 
			StClientLib.StOrder_Type.StOrder_Type_StopMarket => Ecng.Trading.BusinessEntities.OrderTypes.Conditional, 
			StClientLib.StOrder_Type.StOrder_Type_StopLimit => Ecng.Trading.BusinessEntities.OrderTypes.Conditional, 
			_ => throw new ArgumentOutOfRangeException("type", type, "Неизвестный тип заявки STS."), 
		};
	}

	/// <summary>
	/// For an exchange other than Micex, the result depends only on direction. On Micex, it depends
	/// on the held position.
	/// </summary>
	public static StClientLib.StOrder_Action ResolveAction(this Ecng.Trading.BusinessEntities.ITrader trader, Ecng.Trading.BusinessEntities.Order order)
	{
		if (trader == null)
		{
			throw new ArgumentNullException("trader");
		}
		if (order == null)
		{
			throw new ArgumentNullException("newOrder");
		}
		if (order.Security.Exchange == Ecng.Trading.BusinessEntities.Exchange.Micex)
		{
			Ecng.Trading.BusinessEntities.Position position = trader.GetPosition(order.Portfolio, order.Security);
			// When no position exists, a sell is sent as ChangeSell, and a buy as NewBuy.
			if (position == null)
			{
				if (order.Direction != Ecng.Trading.BusinessEntities.OrderDirections.Buy)
				{
					return StClientLib.StOrder_Action.StOrder_Action_ChangeSell;
				}
				return StClientLib.StOrder_Action.StOrder_Action_NewBuy;
			}
			// A buy is NewBuy while the position is flat or long, and ChangeBuy when the position
			// is short.
			if (order.Direction == Ecng.Trading.BusinessEntities.OrderDirections.Buy)
			{
				if (position.CurrentValue >= 0m)
				{
					return StClientLib.StOrder_Action.StOrder_Action_NewBuy;
				}
				return StClientLib.StOrder_Action.StOrder_Action_ChangeBuy;
			}
			// For example, with a position of 10, selling 10 leaves 0 and gives NewSell, while
			// selling 15 leaves -5 and gives ChangeSell.
			if (position.CurrentValue - order.Volume >= 0m)
			{
				return StClientLib.StOrder_Action.StOrder_Action_NewSell;
			}
			return StClientLib.StOrder_Action.StOrder_Action_ChangeSell;
		}
		if (order.Direction != Ecng.Trading.BusinessEntities.OrderDirections.Buy)
		{
			return StClientLib.StOrder_Action.StOrder_Action_NewSell;
		}
		return StClientLib.StOrder_Action.StOrder_Action_NewBuy;
	}
}
