/*
 * A strategy base class that adds a data period, TimeFrame. TimeFrame raises a property change on
 * set and is carried through the settings dictionary that StrategyManager's Save and Load pass to
 * each strategy.
 */
namespace Ecng.Trading.Algo.Strategies
{
	#region Using Directives

	using System;
	using System.Collections.Generic;

	using Ecng.Common;
	using Ecng.ComponentModel;

	using Ecng.Trading.BusinessEntities;

	#endregion

	/// <summary>
	/// Базовая стратегия с периодом данных.
	/// </summary>
	public abstract class TimeFrameStrategy : Strategy
	{
		private TimeSpan _timeFrame;

		protected TimeFrameStrategy()
		{
		}

		/// <summary>
		/// Период данных.
		/// </summary>
		public TimeSpan TimeFrame
		{
			get { return _timeFrame; }
			set
			{
				_timeFrame = value;

				// Raised on every set, even when the value is unchanged.
				NotifyPropertyChanged(StringPool.ResolveString(1215181632));
			}
		}

		protected internal override void Load(IDictionary<string, string> settings)
		{
			base.Load(settings);

			// The key must be present, because a missing key makes the dictionary indexer throw.
			TimeFrame = settings[StringPool.ResolveString(1215181632)].To<TimeSpan>();
		}

		protected internal override void Save(IDictionary<string, string> settings)
		{
			base.Save(settings);

			// Written with TimeSpan.ToString, for example "00:05:00", which Load converts back
			// with To<TimeSpan>.
			settings.Add(StringPool.ResolveString(1215181632), TimeFrame.ToString());
		}

		public override string ToString()
		{
			// Appends the formatted period to the base class text.
			return base.ToString() + StringPool.ResolveString(1215169439) + ((TimeSpanEx)TimeFrame).ToString(StringPool.ResolveString(1215181648));
		}
	}
}
