namespace Ecng.Trading.BusinessEntities
{
	using System;

	/// <summary>
	/// Позиция портфеля по инструменту.
	/// </summary>
	public class Position : TradingEntity
	{
		private Portfolio _portfolio;
		private Security _security;
		private int _currentValue;
		private int _blockedValue;

		/// <summary>
		/// Портфель.
		/// </summary>
		public Portfolio Portfolio
		{
			get { return _portfolio; }
			set { Set(ref _portfolio, value, nameof(Portfolio)); }
		}

		/// <summary>
		/// Инструмент.
		/// </summary>
		public Security Security
		{
			get { return _security; }
			set { Set(ref _security, value, nameof(Security)); }
		}

		/// <summary>
		/// Текущий объем позиции.
		/// </summary>
		public int CurrentValue
		{
			get { return _currentValue; }
			set { Set(ref _currentValue, value, nameof(CurrentValue)); }
		}

		/// <summary>
		/// Заблокированный объем.
		/// </summary>
		public int BlockedValue
		{
			get { return _blockedValue; }
			set { Set(ref _blockedValue, value, nameof(BlockedValue)); }
		}
	}
}
