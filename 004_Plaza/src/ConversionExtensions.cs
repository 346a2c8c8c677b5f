/*
 * Converts raw gateway field values into StockSharp types: packed decimal timestamps into
 * DateTime, order type codes into OrderType, and side codes into Sides.
 */
using System;

using StockSharp.Localization;
using StockSharp.Messages;

internal static partial class ConversionExtensions
{
	/// <summary>
	/// Decodes a decimal-packed timestamp YYYYMMDDhhmmssfff. Example: 20140315103045123 gives
	/// 2014-03-15 10:30:45.123. Out-of-range parts, or zero, make DateTime throw.
	/// </summary>
	public static DateTime ToDateTime(this ulong value)
	{
		var millisecond = (int)(value % 1000);
		value /= 1000;

		var second = (int)(value % 100);
		value /= 100;

		var minute = (int)(value % 100);
		value /= 100;

		var hour = (int)(value % 100);
		value /= 100;

		var day = (int)(value % 100);
		value /= 100;

		var month = (int)(value % 100);
		value /= 100;

		// After 3 + 2×5 = 13 digits are removed, the remainder is the year.
		return new DateTime((int)value, month, day, hour, minute, second, millisecond);
	}

	public static OrderType ParseOrderType(this string type)
	{
		if (type == null)
			throw new ArgumentNullException(StringDecoder.DecodeString(-1919214662));

		// Exact case-sensitive comparison against three codes; null throws ArgumentNullException
		// and any other value ArgumentOutOfRangeException.
		if (type == StringDecoder.DecodeString(-1919214665))
			return OrderType.Limit;

		if (type == StringDecoder.DecodeString(-1919214673))
			return OrderType.Market;

		if (type == StringDecoder.DecodeString(-1919214681))
			return OrderType.Conditional;

		throw new ArgumentOutOfRangeException(StringDecoder.DecodeString(-1919214625), type, LocalizedStrings.Str2746);
	}

	public static Sides ToSide(this string side)
	{
		// Only an exact match of the buy code gives Buy; any other value, null included, gives
		// Sell.
		return side == StringDecoder.DecodeString(-1919214636) ? Sides.Buy : Sides.Sell;
	}
}
