namespace StockSharp.Messages
{
	using System;
	using System.Collections.Generic;

	/// <summary>Kinds of portfolio values.</summary>
	public enum PositionChangeTypes
	{
		/// <summary>The value at the start.</summary>
		BeginValue,

		/// <summary>The current value.</summary>
		CurrentValue,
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

		/// <summary>The portfolio name.</summary>
		public string PortfolioName { get; set; }

		/// <summary>Subscribe (in).</summary>
		public bool IsSubscribe { get; set; }
	}

	/// <summary>
	/// Changes of a portfolio's values.
	/// </summary>
	public class PortfolioChangeMessage : Message
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PortfolioChangeMessage"/>.
		/// </summary>
		public PortfolioChangeMessage()
			: base(MessageTypes.PortfolioChange)
		{
		}

		/// <summary>The portfolio name.</summary>
		public string PortfolioName { get; set; }

		/// <summary>The server time.</summary>
		public DateTimeOffset ServerTime { get; set; }

		/// <summary>The changed values.</summary>
		public IDictionary<PositionChangeTypes, object> Changes { get; } = new Dictionary<PositionChangeTypes, object>();

		/// <summary>Set a value.</summary>
		public PortfolioChangeMessage Add(PositionChangeTypes type, decimal value)
		{
			Changes[type] = value;
			return this;
		}
	}
}
