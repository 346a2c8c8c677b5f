namespace Ecng.Trading.BusinessEntities
{
	using System;

	/// <summary>
	/// The holding of a portfolio in a security.
	/// </summary>
	public class Position : TradingEntity
	{
		private Portfolio _portfolio;
		private Security _security;
		private int _currentValue;
		private int _blockedValue;

		public Portfolio Portfolio
		{
			get { return _portfolio; }
			set { Set(ref _portfolio, value, nameof(Portfolio)); }
		}

		public Security Security
		{
			get { return _security; }
			set { Set(ref _security, value, nameof(Security)); }
		}

		public int CurrentValue
		{
			get { return _currentValue; }
			set { Set(ref _currentValue, value, nameof(CurrentValue)); }
		}

		public int BlockedValue
		{
			get { return _blockedValue; }
			set { Set(ref _blockedValue, value, nameof(BlockedValue)); }
		}
	}
}
