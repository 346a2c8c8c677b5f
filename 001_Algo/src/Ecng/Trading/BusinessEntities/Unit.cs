namespace Ecng.Trading.BusinessEntities
{
	using System;
	using System.Globalization;

	/// <summary>
	/// Цена или отступ: абсолютное значение, процент от цены, к которой он прибавляется, или шаги цены инструмента.
	/// </summary>
	public class Unit
	{
		/// <summary>
		/// Создать <see cref="Unit"/>.
		/// </summary>
		public Unit()
		{
		}

		/// <summary>
		/// Создать <see cref="Unit"/>.
		/// </summary>
		/// <param name="value">Значение.</param>
		/// <param name="type">Вид значения.</param>
		/// <param name="security">Инструмент; обязателен для <see cref="UnitTypes.Step"/>.</param>
		public Unit(decimal value, UnitTypes type, Security security = null)
		{
			if (type == UnitTypes.Step && security == null)
				throw new ArgumentNullException("security");

			Value = value;
			Type = type;
			Security = security;
		}

		/// <summary>
		/// Значение.
		/// </summary>
		public decimal Value { get; set; }

		/// <summary>
		/// Вид значения.
		/// </summary>
		public UnitTypes Type { get; set; }

		/// <summary>
		/// Инструмент, шаги цены которого считает значение вида <see cref="UnitTypes.Step"/>.
		/// </summary>
		public Security Security { get; set; }

		/// <summary>
		/// Привести число к абсолютному значению.
		/// </summary>
		public static explicit operator Unit(double value)
		{
			return new Unit((decimal)value, UnitTypes.Absolute);
		}

		/// <summary>
		/// Привести число к абсолютному значению.
		/// </summary>
		public static explicit operator Unit(decimal value)
		{
			return new Unit(value, UnitTypes.Absolute);
		}

		/// <summary>
		/// Привести значение к числу.
		/// </summary>
		public static explicit operator double(Unit unit)
		{
			return (double)unit.Value;
		}

		/// <summary>
		/// Привести значение к числу.
		/// </summary>
		public static explicit operator decimal(Unit unit)
		{
			return unit.Value;
		}

		/// <summary>
		/// Прибавить отступ к значению; вид и инструмент результата берутся у левого операнда.
		/// </summary>
		public static Unit operator +(Unit left, Unit right)
		{
			return new Unit(left.Value + right.GetOffset(left.Value), left.Type, left.Security);
		}

		/// <summary>
		/// Вычесть отступ из значения; вид и инструмент результата берутся у левого операнда.
		/// </summary>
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

		/// <summary>
		/// Строковое представление: число с суффиксом % для процентов и s для шагов цены.
		/// </summary>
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
	/// Разбор значений <see cref="Unit"/>.
	/// </summary>
	public static class UnitHelper
	{
		/// <summary>
		/// Прочитать то, что пишет <see cref="Unit.ToString"/>.
		/// </summary>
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
