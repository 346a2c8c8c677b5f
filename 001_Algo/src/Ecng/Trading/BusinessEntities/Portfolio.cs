namespace Ecng.Trading.BusinessEntities
{
	using System;

	/// <summary>
	/// Торговый счет.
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

		/// <summary>
		/// Название портфеля.
		/// </summary>
		public string Name
		{
			get { return _name; }
			set { Set(ref _name, value, nameof(Name)); }
		}

		/// <summary>
		/// Шлюз, через который получен портфель.
		/// </summary>
		public ITrader Trader
		{
			get { return _trader; }
			set { Set(ref _trader, value, nameof(Trader)); }
		}

		/// <summary>
		/// Биржа.
		/// </summary>
		public Exchange Exchange
		{
			get { return _exchange; }
			set { Set(ref _exchange, value, nameof(Exchange)); }
		}

		/// <summary>
		/// Плечо.
		/// </summary>
		public double Leverage
		{
			get { return _leverage; }
			set { Set(ref _leverage, value, nameof(Leverage)); }
		}

		/// <summary>
		/// Комиссия.
		/// </summary>
		public double Commission
		{
			get { return _commission; }
			set { Set(ref _commission, value, nameof(Commission)); }
		}

		/// <summary>
		/// Текущая сумма денежных средств.
		/// </summary>
		public Currency CurrentAmount
		{
			get { return _currentAmount; }
			set { Set(ref _currentAmount, value, nameof(CurrentAmount)); }
		}

		/// <summary>
		/// Сумма денежных средств на начало торгов.
		/// </summary>
		public Currency BeginAmount
		{
			get { return _beginAmount; }
			set { Set(ref _beginAmount, value, nameof(BeginAmount)); }
		}

		/// <summary>
		/// Название портфеля.
		/// </summary>
		public override string ToString()
		{
			return Name;
		}
	}
}
