namespace Ecng.Trading.BusinessEntities
{
	using System;
	using System.Collections.Generic;

	using Ecng.ComponentModel;

	/// <summary>
	/// Биржа.
	/// </summary>
	public class Exchange
	{
		/// <summary>
		/// Биржа РТС.
		/// </summary>
		public static readonly Exchange Rts = new Exchange { Name = "RTS" };

		/// <summary>
		/// Биржа ММВБ.
		/// </summary>
		public static readonly Exchange Micex = new Exchange { Name = "MICEX" };

		/// <summary>
		/// Название биржи.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Название биржи.
		/// </summary>
		public override string ToString()
		{
			return Name;
		}
	}

	/// <summary>
	/// Денежная сумма.
	/// </summary>
	public class Currency
	{
		/// <summary>
		/// Значение суммы.
		/// </summary>
		public double Value { get; set; }

		/// <summary>
		/// Привести число к денежной сумме.
		/// </summary>
		public static explicit operator Currency(double value)
		{
			return new Currency { Value = value };
		}
	}

	/// <summary>
	/// Время работы торгов; если периодов нет, то любое время торговое.
	/// </summary>
	public class WorkingTime
	{
		/// <summary>
		/// Периоды торгов внутри дня.
		/// </summary>
		public List<Range<TimeSpan>> Times { get; } = new List<Range<TimeSpan>>();
	}
}
