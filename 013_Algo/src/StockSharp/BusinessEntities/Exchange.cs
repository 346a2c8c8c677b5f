namespace StockSharp.BusinessEntities
{
	using System;
	using System.Linq;

	using Ecng.ComponentModel;

	/// <summary>
	/// An exchange: its names, time zone and working hours.
	/// </summary>
	public class Exchange
	{
		/// <summary>
		/// The name.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// The English name.
		/// </summary>
		public string EngName { get; set; }

		/// <summary>
		/// The Russian name.
		/// </summary>
		public string RusName { get; set; }

		/// <summary>
		/// The time zone.
		/// </summary>
		public TimeZoneInfo TimeZoneInfo { get; set; }

		/// <summary>
		/// The working hours; round the clock unless set.
		/// </summary>
		public WorkingTime WorkingTime { get; set; } = new WorkingTime();

		/// <summary>
		/// Whether the time of day falls in one of the working periods.
		/// </summary>
		public bool IsTradeTime(DateTime time)
		{
			var timeOfDay = time.TimeOfDay;
			return WorkingTime.Times.Any(r => timeOfDay >= r.Min && timeOfDay < r.Max);
		}

		/// <inheritdoc />
		public override string ToString() => Name;
	}

	/// <summary>
	/// The working periods of a day, in time-of-day order.
	/// </summary>
	public class WorkingTime
	{
		/// <summary>
		/// The periods; one period of the whole day by default.
		/// </summary>
		public Range<TimeSpan>[] Times { get; set; } = { new Range<TimeSpan>(TimeSpan.Zero, TimeSpan.FromDays(1)) };
	}
}
