namespace Ecng.Trading.BusinessEntities
{
	using System;
	using System.Globalization;

	/// <summary>
	/// A price or an offset: absolute, percent of the price it is added to, or price steps of a security.
	/// </summary>
	public class Unit
	{
		public Unit()
		{
		}

		public Unit(decimal value, UnitTypes type, Security security = null)
		{
			if (type == UnitTypes.Step && security == null)
				throw new ArgumentNullException("security");

			Value = value;
			Type = type;
			Security = security;
		}

		public decimal Value { get; set; }

		public UnitTypes Type { get; set; }

		/// <summary>The security whose step a <see cref="UnitTypes.Step"/> unit counts.</summary>
		public Security Security { get; set; }

		public static explicit operator Unit(double value)
		{
			return new Unit((decimal)value, UnitTypes.Absolute);
		}

		public static explicit operator Unit(decimal value)
		{
			return new Unit(value, UnitTypes.Absolute);
		}

		public static explicit operator double(Unit unit)
		{
			return (double)unit.Value;
		}

		public static explicit operator decimal(Unit unit)
		{
			return unit.Value;
		}

		public static Unit operator +(Unit left, Unit right)
		{
			return new Unit(left.Value + right.GetOffset(left.Value), left.Type, left.Security);
		}

		public static Unit operator -(Unit left, Unit right)
		{
			return new Unit(left.Value - right.GetOffset(left.Value), left.Type, left.Security);
		}

		private decimal GetOffset(decimal price)
		{
			switch (Type)
			{
				case UnitTypes.Percent:
					return price * Value / 100;
				case UnitTypes.Step:
					return Value * (decimal)Security.MinStepSize;
				default:
					return Value;
			}
		}

		public override string ToString()
		{
			var text = Value.ToString(CultureInfo.InvariantCulture);

			switch (Type)
			{
				case UnitTypes.Percent:
					return text + "%";
				case UnitTypes.Step:
					return text + "s";
				default:
					return text;
			}
		}
	}

	/// <summary>
	/// Parsing of units.
	/// </summary>
	public static class UnitHelper
	{
		/// <summary>Reads what <see cref="Unit.ToString"/> writes.</summary>
		public static Unit ToUnit(this string text, Security security)
		{
			if (text == null)
				throw new ArgumentNullException("text");

			var type = text.EndsWith("%") ? UnitTypes.Percent : text.EndsWith("s") ? UnitTypes.Step : UnitTypes.Absolute;
			var number = type == UnitTypes.Absolute ? text : text.Substring(0, text.Length - 1);

			return new Unit(decimal.Parse(number, CultureInfo.InvariantCulture), type, security);
		}
	}
}
