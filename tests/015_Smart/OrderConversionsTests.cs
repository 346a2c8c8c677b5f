/*
 * Checks how the client library's order enums map to the trading entities' states, directions and
 * order types, and how a trader picks the action for a new order. Each test passes fixed values or
 * a built Order through one conversion and compares the result with the expected value. Values
 * that have no mapping must throw ArgumentOutOfRangeException. The last test builds an emulation
 * trader and sets its position before it resolves the action.
 */
namespace Tests.Smart
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Ecng.Trading.Algo.Testing;
	using Ecng.Trading.BusinessEntities;

	using StClientLib;

	using Xunit;

	/// <summary>
	/// 015's conversions between SmartCOM's order values and the trader's, as SmartTrader calls them.
	/// </summary>
	public class OrderConversionsTests
	{
		[Fact]
		public void OnlyFourStatesAreFinished()
		{
			// Exactly these four states must report finished; every other state must report not
			// finished.
			var finished = new[] { StOrder_State.StOrder_State_Unknown, StOrder_State.StOrder_State_NotExecutedBalanceOff, StOrder_State.StOrder_State_ErrorInBalanceOffOrder, StOrder_State.StOrder_State_OrderWasNotFoundAsActive };

			// Looping over every value the enum defines means any state added later is checked as
			// well.
			foreach (var state in Enum.GetValues<StOrder_State>())
				Assert.Equal(finished.Contains(state), state.IsFinished());
		}

		[Theory]
		[InlineData(StOrder_Action.StOrder_Action_NewBuy, OrderDirections.Buy)]
		[InlineData(StOrder_Action.StOrder_Action_ChangeBuy, OrderDirections.Buy)]
		[InlineData(StOrder_Action.StOrder_Action_NewSell, OrderDirections.Sell)]
		[InlineData(StOrder_Action.StOrder_Action_ChangeSell, OrderDirections.Sell)]
		[InlineData(StOrder_Action.StOrder_Action_Unknown, null)]
		public void ActionGivesDirection(StOrder_Action action, OrderDirections? direction)
		{
			Assert.Equal(direction, action.ToNullableDirection());
		}

		[Fact]
		public void UnlistedActionThrows()
		{
			// The value 99 is cast to the enum outside the cases mapped above, so the conversion
			// must reject it.
			Assert.Throws<ArgumentOutOfRangeException>(() => ((StOrder_Action)99).ToNullableDirection());
		}

		/// <summary>
		/// Price only matters for Conditional orders: a price of 0 gives StopMarket, and 100 gives
		/// StopLimit.
		/// </summary>
		[Theory]
		[InlineData(OrderTypes.Limit, 100.0, StOrder_Type.StOrder_Type_FOK)]
		[InlineData(OrderTypes.Market, 0.0, StOrder_Type.StOrder_Type_IOC)]
		[InlineData(OrderTypes.Conditional, 0.0, StOrder_Type.StOrder_Type_StopMarket)]
		[InlineData(OrderTypes.Conditional, 100.0, StOrder_Type.StOrder_Type_StopLimit)]
		public void OrderTypeGoesToClientAndBack(OrderTypes type, double price, StOrder_Type clientType)
		{
			Assert.Equal(clientType, new Order { Type = type, Price = price }.ToClientType());
			Assert.Equal(type, clientType.ToOrderTypes());
		}

		[Fact]
		public void PlainStopTypeIsNotMapped()
		{
			// StOrder_Type_Stop has no OrderTypes counterpart.
			Assert.Throws<ArgumentOutOfRangeException>(() => StOrder_Type.StOrder_Type_Stop.ToOrderTypes());
		}

		/// <summary>
		/// When isMicex is true, the position decides the action: buying 5 gives NewBuy at a
		/// position of 10 but ChangeBuy at -5. When isMicex is false, the same -5 position still
		/// gives NewBuy.
		/// </summary>
		[Theory]
		[InlineData(true, 10, OrderDirections.Buy, 5, StOrder_Action.StOrder_Action_NewBuy)]
		[InlineData(true, -5, OrderDirections.Buy, 5, StOrder_Action.StOrder_Action_ChangeBuy)]
		[InlineData(true, 10, OrderDirections.Sell, 10, StOrder_Action.StOrder_Action_NewSell)]
		[InlineData(true, 10, OrderDirections.Sell, 15, StOrder_Action.StOrder_Action_ChangeSell)]
		[InlineData(false, 0, OrderDirections.Sell, 15, StOrder_Action.StOrder_Action_NewSell)]
		[InlineData(false, -5, OrderDirections.Buy, 5, StOrder_Action.StOrder_Action_NewBuy)]
		public void ActionFollowsPositionOnMicexOnly(bool isMicex, int position, OrderDirections direction, int volume, StOrder_Action action)
		{
			var security = new Security { Id = "S", Exchange = isMicex ? Exchange.Micex : Exchange.Rts };
			var portfolio = new Portfolio { Name = "P" };
			using var trader = new EmulationTestTrader(new Dictionary<Security, TimeSpan> { { security, TimeSpan.FromSeconds(1) } }, new[] { portfolio });
			// The position has to be set before ResolveAction reads it.
			trader.GetPosition(portfolio, security, p => p.CurrentValue = position);

			Assert.Equal(action, trader.ResolveAction(new Order { Security = security, Portfolio = portfolio, Direction = direction, Volume = volume }));
		}
	}
}
