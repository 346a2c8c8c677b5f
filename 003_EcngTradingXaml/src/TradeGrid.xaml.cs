/*
 * Code-behind for a grid of the user's trades, exposing a thread-safe trade list, the current
 * selection read from the _trades control, and a TradeSelected event raised on each selection
 * change.
 */
namespace Ecng.Trading.Xaml
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows.Controls;

	using Ecng.Trading.BusinessEntities;

	using Ecng.Xaml;
	using Ecng.Common;

	public partial class TradeGrid
	{
		public TradeGrid()
		{
			Trades = new ThreadSafeObservableCollection<MyTrade>();

			InitializeComponent();
		}

		public IList<MyTrade> Trades { get; private set; }

		public event EventHandler<EventArgs> TradeSelected;

		/// <summary>
		/// <see cref="MyTrade"/>, соответствующий выделенной строке.
		/// </summary>
		public MyTrade SelectedTrade
		{
			// Null when nothing is selected; with several rows selected, the first in
			// SelectedItems order.
			get { return SelectedTrades.FirstOrDefault(); }
		}

		public IEnumerable<MyTrade> SelectedTrades
		{
			get { return _trades.SelectedItems.Cast<MyTrade>(); }
		}

		void _trades_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			TradeSelected.SafeInvoke(this);
		}
	}
}
