namespace StockSharp.BusinessEntities
{
	using System;
	using System.ComponentModel;

	using StockSharp.Messages;

	/// <summary>
	/// A position of a portfolio in a security.
	/// </summary>
	public class Position : INotifyPropertyChanged
	{
		private decimal _currentValue;
		private decimal _beginValue;

		/// <summary>
		/// The portfolio.
		/// </summary>
		public Portfolio Portfolio { get; set; }

		/// <summary>
		/// The security.
		/// </summary>
		public Security Security { get; set; }

		/// <summary>
		/// The depository name.
		/// </summary>
		public string DepoName { get; set; }

		/// <summary>
		/// The strategy the position belongs to.
		/// </summary>
		public string StrategyId { get; set; }

		/// <summary>
		/// When the position last changed.
		/// </summary>
		public DateTimeOffset LastChangeTime { get; set; }

		/// <summary>
		/// When the last change arrived on this machine.
		/// </summary>
		public DateTimeOffset LocalTime { get; set; }

		/// <summary>
		/// The value at the start.
		/// </summary>
		public decimal BeginValue
		{
			get => _beginValue;
			set
			{
				_beginValue = value;
				OnPropertyChanged(nameof(BeginValue));
			}
		}

		/// <summary>
		/// The current value.
		/// </summary>
		public decimal CurrentValue
		{
			get => _currentValue;
			set
			{
				_currentValue = value;
				OnPropertyChanged(nameof(CurrentValue));
			}
		}

		/// <inheritdoc />
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raise <see cref="PropertyChanged"/>.
		/// </summary>
		protected void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

		/// <summary>
		/// Raise <see cref="PropertyChanged"/>.
		/// </summary>
		protected void NotifyChanged(string name) => OnPropertyChanged(name);

		/// <summary>
		/// Copies the values into the other position (raising its change notices).
		/// </summary>
		public void CopyTo(Position destination)
		{
			if (destination == null)
				throw new ArgumentNullException(nameof(destination));

			destination.Portfolio = Portfolio;
			destination.Security = Security;
			destination.DepoName = DepoName;
			destination.StrategyId = StrategyId;
			destination.BeginValue = BeginValue;
			destination.CurrentValue = CurrentValue;
			destination.LastChangeTime = LastChangeTime;
			destination.LocalTime = LocalTime;
		}

		/// <inheritdoc />
		public override string ToString() => $"{Portfolio}-{Security}";
	}

	/// <summary>
	/// A portfolio (a trading account).
	/// </summary>
	public class Portfolio : Position
	{
		/// <summary>
		/// The name.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// The connector the portfolio belongs to.
		/// </summary>
		public ITrader Trader { get; set; }

		/// <summary>
		/// The board.
		/// </summary>
		public ExchangeBoard Board { get; set; }

		/// <summary>
		/// The state.
		/// </summary>
		public PortfolioStates? State { get; set; }

		/// <inheritdoc />
		public override string ToString() => Name;
	}
}
