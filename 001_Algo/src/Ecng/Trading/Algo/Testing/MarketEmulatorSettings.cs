namespace Ecng.Trading.Algo.Testing
{
	using System;

	using Ecng.Common;
	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// Настройки эмулятора рынка.
	/// </summary>
	public class MarketEmulatorSettings
	{
		private int _failing;
		private Unit _slippage = new Unit();
		/// <summary>
		/// Both generators are seeded with the current clock ticks, so ids keep increasing across
		/// runs started at different times.
		/// </summary>
		internal readonly IdGenerator orderIdGenerator = new IdGenerator { Current = DateTime.Now.Ticks };
		internal readonly IdGenerator tradeIdGenerator = new IdGenerator { Current = DateTime.Now.Ticks };
		private TimeSpan _latency;

		/// <summary>
		/// Создать <see cref="MarketEmulatorSettings"/>.
		/// </summary>
		public MarketEmulatorSettings()
		{
		}

		/// <summary>
		/// Проскальзывание.
		/// </summary>
		public Unit Slippage
		{
			get { return _slippage; }
			set
			{
				// Null is rejected, so Slippage is never null.
				if (value == null)
					throw new ArgumentNullException("value");

				_slippage = value;
			}
		}

		/// <summary>
		/// Вероятность отказа транзакции (в процентах). По умолчанию 0 (транзакция всегда выполняется).
		/// </summary>
		public int Failing
		{
			// A percentage; 0 means transactions never fail.
			get { return _failing; }
			set { _failing = value; }
		}

		/// <summary>
		/// Время на обработку транзакций (по умолчанию 0).
		/// </summary>
		public TimeSpan Latency
		{
			get { return _latency; }
			set { _latency = value; }
		}
	}
}
