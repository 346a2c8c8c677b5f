/*
 * Connects to QUIK when the window loads, fills a combo box with incoming securities and computes
 * an option premium for the chosen security from a typed underlying price. Securities arrive only
 * after the Connected event has started export. They are added on the GUI thread. The selection
 * handler drops earlier subscriptions before registering trades, depth and security data for the
 * new choice.
 */
namespace OptionPremiumExample
{
	using System;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Windows;

	using Ecng.Collections;
	using Ecng.Common;
	using Ecng.Xaml;

	using StockSharp.Algo.Derivatives;
	using StockSharp.BusinessEntities;
	using StockSharp.Quik;
	using System.Windows.Controls;

	public partial class MainWindow
	{
		private ITrader _trader;
		private readonly ObservableCollection<Security> _securities = new ObservableCollection<Security>();

		public MainWindow()
		{
			InitializeComponent();

			cbSecurities.ItemsSource = _securities;
		}

		private void Connect()
		{
			_trader = new QuikTrader();
			// The columns are added before Connect so these option fields are part of the exported
			// securities table.
			var columns = ((QuikTrader)_trader).SecuritiesTable.Columns;
			columns.Add(DdeSecurityColumns.Strike);
			columns.Add(DdeSecurityColumns.Volatility);
			columns.Add(DdeSecurityColumns.UnderlyingSecurity);
			columns.Add(DdeSecurityColumns.TheorPrice);
			columns.Add(DdeSecurityColumns.OptionType);
			columns.Add(DdeSecurityColumns.ExpiryDate);

			if (_trader != null)
			{
				_trader.Connected += () =>
				{
					// GuiAsync moves the update to the UI thread because _securities is bound to
					// the combo box.
					_trader.NewSecurities += securities =>
						this.GuiAsync(() =>
						{
							// A batch is added only if none of its codes is already listed. For
							// example, the batch [A, B] is dropped whole when A is present.
							if (!_securities.Any(s => securities.Any(sec => sec.Code == s.Code)))
							{
								_securities.AddRange(securities);

								// The first batch holding a future whose code starts with "RTSI-"
								// or "RI" sets the default selection. If nothing matches, a later
								// batch can still set it.
								if (cbSecurities.SelectedItem == null)
									cbSecurities.SelectedItem = securities
										.Where(s => s.Type == SecurityTypes.Future)
										.FirstOrDefault(s => s.Code.StartsWith("RTSI-") || s.Code.StartsWith("RI"));
							}
						});

					if (!_trader.IsExportStarted)
						_trader.StartExport();
				};

				_trader.Connect();
			}
		}

		private void WindowLoaded(object sender, RoutedEventArgs e)
		{
			Connect();
		}

		private void Securities_OnSelected(object sender, RoutedEventArgs e)
		{
			// Only the first entry of each registered list is unregistered, looked up again by
			// code among the trader's securities.
			var trade = _trader.RegisteredTrades.FirstOrDefault();

			if (trade != null)
				_trader.UnRegisterTrades(_trader.Securities.FirstOrDefault(s => s.Code == trade.Code));

			var depth = _trader.RegisteredMarketDepths.FirstOrDefault();

			if (depth != null)
				_trader.UnRegisterMarketDepth(_trader.Securities.FirstOrDefault(s => s.Code == depth.Code));

			var sec = _trader.RegisteredSecurities.FirstOrDefault();

			if (sec != null)
				_trader.UnRegisterSecurity(_trader.Securities.FirstOrDefault(s => s.Code == sec.Code));

			_trader.RegisterTrades(SelectedSecurity);
			_trader.RegisterMarketDepth(SelectedSecurity);
			_trader.RegisterSecurity(SelectedSecurity);
		}

		private void PremiumClick(object sender, RoutedEventArgs e)
		{
			// tbPrice holds the underlying price, not the option price. Text that does not parse
			// as a decimal throws here.
			lbPremium.Content = new MyBlackScholes(SelectedSecurity)
				.Premium(tbPrice.Text.To<decimal>());
		}

		private Security SelectedSecurity
		{
			get { return (Security)cbSecurities.SelectedItem; }
		}
	}
}
