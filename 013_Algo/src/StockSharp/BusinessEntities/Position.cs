namespace StockSharp.BusinessEntities
{
	using System.ComponentModel;

	/// <summary>
	/// A position of a portfolio in a security.
	/// </summary>
	public class Position : INotifyPropertyChanged
	{
		private decimal _currentValue;
		private decimal _beginValue;

		/// <summary>The portfolio.</summary>
		public Portfolio Portfolio { get; set; }

		/// <summary>The security.</summary>
		public Security Security { get; set; }

		/// <summary>The depository name.</summary>
		public string DepoName { get; set; }

		/// <summary>The value at the start.</summary>
		public decimal BeginValue
		{
			get => _beginValue;
			set
			{
				_beginValue = value;
				OnPropertyChanged(nameof(BeginValue));
			}
		}

		/// <summary>The current value.</summary>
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

		/// <summary>Raise <see cref="PropertyChanged"/>.</summary>
		protected void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
	}

	/// <summary>
	/// A portfolio (a trading account).
	/// </summary>
	public class Portfolio : Position
	{
		/// <summary>The name.</summary>
		public string Name { get; set; }

		/// <summary>The connector the portfolio belongs to.</summary>
		public ITrader Trader { get; set; }

		/// <inheritdoc />
		public override string ToString() => Name;
	}
}
