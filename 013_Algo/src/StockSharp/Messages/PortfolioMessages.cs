namespace StockSharp.Messages
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Kinds of portfolio values.
	/// </summary>
	public enum PositionChangeTypes
	{
		/// <summary>
		/// The value at the start.
		/// </summary>
		BeginValue,

		/// <summary>
		/// The current value.
		/// </summary>
		CurrentValue,

		/// <summary>
		/// Commission.
		/// </summary>
		Commission,

		/// <summary>
		/// Leverage.
		/// </summary>
		Leverage,

		/// <summary>
		/// Average price.
		/// </summary>
		AveragePrice,

		/// <summary>
		/// Variation margin.
		/// </summary>
		VariationMargin,
	}

	/// <summary>
	/// A portfolio exists (out) or is subscribed to (in).
	/// </summary>
	public partial class PortfolioMessage : Message
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PortfolioMessage"/>.
		/// </summary>
		public PortfolioMessage()
			: base(MessageTypes.Portfolio)
		{
		}

		/// <summary>
		/// The portfolio name.
		/// </summary>
		public string PortfolioName { get; set; }

		/// <summary>
		/// Subscribe (in).
		/// </summary>
		public bool IsSubscribe { get; set; }
	}

	/// <summary>
	/// Changes of a portfolio's values.
	/// </summary>
	public class PortfolioChangeMessage : Message, IExtendableEntity
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PortfolioChangeMessage"/>.
		/// </summary>
		public PortfolioChangeMessage()
			: base(MessageTypes.PortfolioChange)
		{
		}

		/// <summary>
		/// The portfolio name.
		/// </summary>
		public string PortfolioName { get; set; }

		/// <summary>
		/// The board code.
		/// </summary>
		public string BoardCode { get; set; }

		/// <inheritdoc />
		public IDictionary<object, object> ExtensionInfo { get; set; }

		/// <summary>
		/// The server time.
		/// </summary>
		public DateTimeOffset ServerTime { get; set; }

		/// <summary>
		/// The changed values.
		/// </summary>
		public IDictionary<PositionChangeTypes, object> Changes { get; } = new Dictionary<PositionChangeTypes, object>();

		/// <summary>
		/// Set a value.
		/// </summary>
		public PortfolioChangeMessage Add(PositionChangeTypes type, decimal value)
		{
			Changes[type] = value;
			return this;
		}
	}

	/// <summary>
	/// A position of a security in a portfolio exists.
	/// </summary>
	public class PositionMessage : Message, IExtendableEntity
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PositionMessage"/>.
		/// </summary>
		public PositionMessage()
			: base(MessageTypes.Position)
		{
		}

		/// <summary>
		/// The portfolio name.
		/// </summary>
		public string PortfolioName { get; set; }

		/// <summary>
		/// The security id.
		/// </summary>
		public SecurityId SecurityId { get; set; }

		/// <inheritdoc />
		public IDictionary<object, object> ExtensionInfo { get; set; }
	}

	/// <summary>
	/// Changes of a position's values.
	/// </summary>
	public class PositionChangeMessage : Message, IExtendableEntity
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PositionChangeMessage"/>.
		/// </summary>
		public PositionChangeMessage()
			: base(MessageTypes.PositionChange)
		{
		}

		/// <summary>
		/// The portfolio name.
		/// </summary>
		public string PortfolioName { get; set; }

		/// <summary>
		/// The security id.
		/// </summary>
		public SecurityId SecurityId { get; set; }

		/// <summary>
		/// The server time.
		/// </summary>
		public DateTimeOffset ServerTime { get; set; }

		/// <summary>
		/// The changed values.
		/// </summary>
		public IDictionary<PositionChangeTypes, object> Changes { get; } = new Dictionary<PositionChangeTypes, object>();

		/// <inheritdoc />
		public IDictionary<object, object> ExtensionInfo { get; set; }

		/// <summary>
		/// Set a value.
		/// </summary>
		public PositionChangeMessage Add(PositionChangeTypes type, decimal value)
		{
			Changes[type] = value;
			return this;
		}
	}
}
