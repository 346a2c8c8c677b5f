namespace StockSharp.Xaml
{
	using System;
	using System.Windows.Controls;
	using System.Windows.Media;

	/// <summary>
	/// Animations of own orders in the order book.
	/// </summary>
	public enum OrderAnimation
	{
		/// <summary>The order was registered.</summary>
		Register,

		/// <summary>The order was replaced.</summary>
		Replace,

		/// <summary>The order was cancelled.</summary>
		Cancel,

		/// <summary>The order failed.</summary>
		Error,
	}

	/// <summary>
	/// Where an order book click places an order.
	/// </summary>
	public enum MarketDepthExecuteOn
	{
		/// <summary>On a single click.</summary>
		LeftClick,

		/// <summary>On a double click.</summary>
		DoubleClick,
	}

	/// <summary>
	/// A row of the order book.
	/// </summary>
	public class QuoteRow
	{
	}

	/// <summary>
	/// An order book with own-order animations.
	/// </summary>
	public class MarketDepthControl : Control
	{
		/// <summary>Whether own orders are animated.</summary>
		public bool UseOrderAnimations { get; set; } = true;

		/// <summary>How long an animation lasts.</summary>
		public TimeSpan AnimationDuration { get; set; } = TimeSpan.FromMilliseconds(500);

		/// <summary>The colour of failed orders.</summary>
		public Color ErrorAnimationColor { get; set; } = Colors.Red;

		/// <summary>The colour of cancelled orders.</summary>
		public Color CancelAnimationColor { get; set; } = Colors.Gray;

		/// <summary>The colour of registered orders.</summary>
		public Color RegisterAnimationColor { get; set; } = Colors.Green;
	}
}
