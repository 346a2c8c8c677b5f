namespace StockSharp.BusinessEntities
{
	using System;

	using StockSharp.Messages;

	/// <summary>
	/// A value with its unit: an absolute amount, a percent, or a number of price steps.
	/// </summary>
	public class Unit
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Unit"/>.
		/// </summary>
		public Unit(decimal value, UnitTypes type = UnitTypes.Absolute)
		{
			Value = value;
			Type = type;
		}

		/// <summary>
		/// The value.
		/// </summary>
		public decimal Value { get; }

		/// <summary>
		/// The unit.
		/// </summary>
		public UnitTypes Type { get; }

		/// <summary>
		/// The security whose price step a <see cref="UnitTypes.Step"/> value counts.
		/// </summary>
		public Security Security { get; set; }

		/// <summary>
		/// An absolute value.
		/// </summary>
		public static implicit operator Unit(decimal value) => new Unit(value);

		/// <summary>
		/// The absolute value (a step value needs <see cref="Security"/>; a percent has none).
		/// </summary>
		public static explicit operator decimal(Unit unit)
		{
			if (unit == null)
				throw new ArgumentNullException(nameof(unit));

			if (unit.Type == UnitTypes.Step && unit.Security == null)
				throw new InvalidOperationException("A step value needs its security.");

			return unit.Type switch
			{
				UnitTypes.Absolute => unit.Value,
				UnitTypes.Step => unit.Value * unit.Security.MinStepSize,
				_ => throw new InvalidOperationException("A percent has no absolute value."),
			};
		}

		private static Unit Apply(Unit left, Unit right, Func<decimal, decimal, decimal> op)
		{
			if (left == null)
				throw new ArgumentNullException(nameof(left));

			if (right == null)
				throw new ArgumentNullException(nameof(right));

			if (right.Type == UnitTypes.Percent && left.Type != UnitTypes.Percent)
				return new Unit(op(left.Value, left.Value * right.Value / 100), left.Type) { Security = left.Security };

			return new Unit(op((decimal)left, (decimal)right));
		}

		private static int Compare(Unit left, Unit right)
		{
			if (left == null)
				throw new ArgumentNullException(nameof(left));

			if (right == null)
				throw new ArgumentNullException(nameof(right));

			return left.Type == right.Type && left.Type == UnitTypes.Percent ? left.Value.CompareTo(right.Value) : ((decimal)left).CompareTo((decimal)right);
		}

		/// <summary>
		/// The sum; a percent on the right is a percent of the left.
		/// </summary>
		public static Unit operator +(Unit left, Unit right) => Apply(left, right, (a, b) => a + b);

		/// <summary>
		/// The difference; a percent on the right is a percent of the left.
		/// </summary>
		public static Unit operator -(Unit left, Unit right) => Apply(left, right, (a, b) => a - b);

		/// <summary>
		/// Whether the left is greater.
		/// </summary>
		public static bool operator >(Unit left, Unit right) => Compare(left, right) > 0;

		/// <summary>
		/// Whether the left is less.
		/// </summary>
		public static bool operator <(Unit left, Unit right) => Compare(left, right) < 0;

		/// <inheritdoc />
		public override string ToString() => Type switch
		{
			UnitTypes.Percent => Value + "%",
			UnitTypes.Step => Value + "s",
			_ => Value.ToString(),
		};
	}
}
