namespace Ecng.Trading.BusinessEntities
{
	/// <summary>
	/// An exchange.
	/// </summary>
	public class Exchange
	{
		/// <summary>The RTS exchange.</summary>
		public static readonly Exchange Rts = new Exchange { Name = "RTS" };

		/// <summary>The MICEX exchange.</summary>
		public static readonly Exchange Micex = new Exchange { Name = "MICEX" };

		public string Name { get; set; }

		public override string ToString()
		{
			return Name;
		}
	}

	/// <summary>
	/// An amount of money.
	/// </summary>
	public class Currency
	{
		public double Value { get; set; }

		public static explicit operator Currency(double value)
		{
			return new Currency { Value = value };
		}
	}

	/// <summary>
	/// Trading hours; with no periods every time is trading time.
	/// </summary>
	public class WorkingTime
	{
		public System.Collections.Generic.List<Ecng.ComponentModel.Range<System.TimeSpan>> Times { get; } = new System.Collections.Generic.List<Ecng.ComponentModel.Range<System.TimeSpan>>();
	}
}
