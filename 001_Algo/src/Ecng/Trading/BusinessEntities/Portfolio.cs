namespace Ecng.Trading.BusinessEntities
{
	using System;

	/// <summary>
	/// A trading account.
	/// </summary>
	public class Portfolio : TradingEntity
	{
		private string _name;
		private ITrader _trader;
		private Exchange _exchange;
		private double _leverage;
		private double _commission;
		private Currency _currentAmount;
		private Currency _beginAmount;

		public string Name
		{
			get { return _name; }
			set { Set(ref _name, value, nameof(Name)); }
		}

		public ITrader Trader
		{
			get { return _trader; }
			set { Set(ref _trader, value, nameof(Trader)); }
		}

		public Exchange Exchange
		{
			get { return _exchange; }
			set { Set(ref _exchange, value, nameof(Exchange)); }
		}

		public double Leverage
		{
			get { return _leverage; }
			set { Set(ref _leverage, value, nameof(Leverage)); }
		}

		public double Commission
		{
			get { return _commission; }
			set { Set(ref _commission, value, nameof(Commission)); }
		}

		public Currency CurrentAmount
		{
			get { return _currentAmount; }
			set { Set(ref _currentAmount, value, nameof(CurrentAmount)); }
		}

		public Currency BeginAmount
		{
			get { return _beginAmount; }
			set { Set(ref _beginAmount, value, nameof(BeginAmount)); }
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
