/*
 * Extension helpers that convert gateway values: decimals to fixed-width invariant strings, dates
 * to timestamp text, packed numeric timestamps back to DateTime, portfolio names to their suffix,
 * state strings to MicexSecurityState, and side strings to OrderDirections.
 */
using System;
using System.Globalization;

using StockSharp.BusinessEntities;
using StockSharp.Plaza;

static partial class ConversionExtensions
{
	public static string ToPaddedString(this decimal anyDecimal)
	{
		// Uses the invariant culture so the decimal separator does not depend on the machine, then
		// left-pads with zeros to at least 16 characters. Longer results are not cut.
		return anyDecimal.ToString(ResourceStrings.DecodeString(1600587493), CultureInfo.InvariantCulture).PadLeft(16, '0');
	}

	public static string ToTimestampString(this DateTime date)
	{
		return date.ToString(ResourceStrings.DecodeString(1600587498));
	}

	public static DateTime ParseDateTimeStamp(this ulong datetime)
	{
		// Peels digits from the right: three for milliseconds, then two each for second, minute,
		// hour, day and month, and the rest is the year. For a value ending in 093005123 this
		// gives 123 ms, 5 s, 30 min and 9 h. Out-of-range parts make the DateTime constructor
		// throw.
		var millisec = (int)(datetime % 1000);
		datetime /= 1000;

		var sec = (int)(datetime % 100);
		datetime /= 100;

		var min = (int)(datetime % 100);
		datetime /= 100;

		var hour = (int)(datetime % 100);
		datetime /= 100;

		var day = (int)(datetime % 100);
		datetime /= 100;

		var month = (int)(datetime % 100);
		datetime /= 100;

		return new DateTime((int)datetime, month, day, hour, min, sec, millisec);
	}

	public static string GetPortfolioSuffix(this Portfolio portfolio)
	{
		if (portfolio == null)
			throw new ArgumentNullException(ResourceStrings.DecodeString(1600587485));

		// Takes the last three characters of the name. A name shorter than three characters makes
		// Substring throw ArgumentOutOfRangeException.
		return portfolio.Name.Substring(portfolio.Name.Length - 3);
	}

	public static MicexSecurityState ToMicexSecurityState(this string state)
	{
		if (state == null)
			throw new ArgumentNullException(ResourceStrings.DecodeString(1600587469));

		// Ordinal, case-sensitive matches against three fixed strings; any other non-null value
		// throws ArgumentOutOfRangeException.
		if (state == ResourceStrings.DecodeString(1600587322))
			return MicexSecurityState.Active;

		if (state == ResourceStrings.DecodeString(1600587298))
			return MicexSecurityState.Stopped;

		if (state == ResourceStrings.DecodeString(1600587306))
			return MicexSecurityState.Blocked;

		throw new ArgumentOutOfRangeException(ResourceStrings.DecodeString(1600587469));
	}

	public static OrderDirections ToOrderDirection(this string side)
	{
		// Only an exact match gives Buy; any other value, including null, gives Sell.
		return side == ResourceStrings.DecodeString(1600587282) ? OrderDirections.Buy : OrderDirections.Sell;
	}
}
