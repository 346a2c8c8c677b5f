/*
 * Maps each SmartCOM bar interval to one shared instance that holds the server interval and its
 * length as a TimeSpan. The only instances are the static fields, each created once, so instances
 * can be compared by reference. Get finds the instance for a server interval. The explicit
 * TimeSpan conversion gives its length, and ToString gives the server interval's name.
 */
namespace Ecng.Trading.Smart
{
	using System;

	using StClientLib;

	/// <summary>
	/// The time frames of SmartCOM's history: ticks and bars of fixed intervals, one instance each.
	/// </summary>
	public sealed class SmartTimeFrames
	{
		/// <summary>
		/// The length of one bar; zero for Tick.
		/// </summary>
		private readonly TimeSpan _value;

		private SmartTimeFrames(StBarInterval interval, TimeSpan value)
		{
			Interval = interval;
			_value = value;
		}

		/// <summary>
		/// The server's enum value. GetBars receives it, and Get matches on it.
		/// </summary>
		internal StBarInterval Interval { get; }

		public static readonly SmartTimeFrames Tick = new SmartTimeFrames(StBarInterval.StBarInterval_Tick, TimeSpan.Zero);
		public static readonly SmartTimeFrames Minute1 = new SmartTimeFrames(StBarInterval.StBarInterval_1Min, TimeSpan.FromMinutes(1));
		public static readonly SmartTimeFrames Minute5 = new SmartTimeFrames(StBarInterval.StBarInterval_5Min, TimeSpan.FromMinutes(5));
		public static readonly SmartTimeFrames Minute10 = new SmartTimeFrames(StBarInterval.StBarInterval_10Min, TimeSpan.FromMinutes(10));
		public static readonly SmartTimeFrames Minute15 = new SmartTimeFrames(StBarInterval.StBarInterval_15Min, TimeSpan.FromMinutes(15));
		public static readonly SmartTimeFrames Minute30 = new SmartTimeFrames(StBarInterval.StBarInterval_30Min, TimeSpan.FromMinutes(30));
		public static readonly SmartTimeFrames Hour = new SmartTimeFrames(StBarInterval.StBarInterval_60Min, TimeSpan.FromHours(1));
		public static readonly SmartTimeFrames Hour2 = new SmartTimeFrames(StBarInterval.StBarInterval_2Hour, TimeSpan.FromHours(2));
		public static readonly SmartTimeFrames Hour4 = new SmartTimeFrames(StBarInterval.StBarInterval_4Hour, TimeSpan.FromHours(4));
		public static readonly SmartTimeFrames Day = new SmartTimeFrames(StBarInterval.StBarInterval_Day, TimeSpan.FromDays(1));
		public static readonly SmartTimeFrames Week = new SmartTimeFrames(StBarInterval.StBarInterval_Week, TimeSpan.FromDays(7));
		/// <summary>
		/// These are fixed lengths: Week converts to 7 days and Month to 30 days, whatever the
		/// calendar month.
		/// </summary>
		public static readonly SmartTimeFrames Month = new SmartTimeFrames(StBarInterval.StBarInterval_Month, TimeSpan.FromDays(30));

		/// <summary>
		/// Static fields initialize in textual order. Because this array follows the instances, it
		/// sees them set; placed above them, it would hold only nulls.
		/// </summary>
		private static readonly SmartTimeFrames[] _all = { Tick, Minute1, Minute5, Minute10, Minute15, Minute30, Hour, Hour2, Hour4, Day, Week, Month };

		/// <summary>The instance of a server interval.</summary>
		internal static SmartTimeFrames Get(StBarInterval interval)
		{
			// A linear search over the twelve entries. An interval not in _all gives null.
			return Array.Find(_all, f => f.Interval == interval);
		}

		public static explicit operator TimeSpan(SmartTimeFrames timeFrame)
		{
			// A null timeFrame throws NullReferenceException here.
			return timeFrame._value;
		}

		public override string ToString()
		{
			return Interval.ToString();
		}
	}

	/// <summary>
	/// The direction in which history is read from a time.
	/// </summary>
	public enum SmartHistoryDirections
	{
		Forward,
		Backward,
	}

	/// <summary>
	/// The kinds of subscriptions the trader keeps.
	/// </summary>
	public enum SubscriptionTypes
	{
		Portfolios,
		Securities,
		MarketDepth,
		Trades,
	}
}
