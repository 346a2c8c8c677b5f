/*
 * Connects an emulated trading connector over a Lua FIX market-data adapter when the window is
 * built, and logs connection and new-security events. A button click finds one security by Id,
 * subscribes to its market data, and starts a Strategy02 whose position, trade and order events
 * are written to the console. The click can only get past the lookup once the connector's
 * Securities collection holds that Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using Ecng.Common;
using Ecng.Xaml;
using StockSharp.Algo;
using StockSharp.Algo.Statistics;
using StockSharp.Algo.Strategies;
using StockSharp.Algo.Testing;
using StockSharp.BusinessEntities;
using StockSharp.Fix;
using StockSharp.Messages;
using StockSharp.Quik;
using StockSharp.Quik.Lua;


namespace TestBag01
{
	public partial class MainWindow : Window
	{
		public Connector _trader;
		private Portfolio _portfolio;
		private Strategy _strategy;
		private Security _ri;

		public MainWindow()
		{
			// Starting portfolio value: 1000*1000 = 1,000,000.
			var beginValue = 1000*1000;
			this.InitializeComponent();

			_portfolio = new Portfolio() { Name = "test", BeginValue = beginValue };

			// Market data comes from the adapter, while orders are emulated against _portfolio.
			_trader = new RealTimeEmulationTrader<IMessageAdapter>(new LuaFixMarketDataMessageAdapter(new MillisecondIncrementalIdGenerator())
			{
				Login = "quik",
				Password = "quik".To<SecureString>(),
				Address = QuikTrader.DefaultLuaAddress,
				TargetCompId = "StockSharpMD",
				SenderCompId = "quik",
				Dialect = FixDialects.Quik,
				RequestAllSecurities = true
			}, _portfolio, true);
			
			// The handlers are attached before Connect so that events raised during connection are
			// caught.
			_trader.Connected += _trader_Connected;
			_trader.NewSecurities += _trader_NewSecurities;
			
			_trader.Connect();
			
		}

		private void _trader_Connected()
		{
			Console.WriteLine("Соединение установлено!");
		}

		private void _trader_NewSecurities(IEnumerable<Security> obj)
		{
			// The collection object itself is formatted, so it is not logged one security per
			// line.
			Console.WriteLine("Получили инструмент {0}", obj);
		}
		private void button_Click(object sender, RoutedEventArgs e)
		{
			// The lookup uses the exact Id "RIH7@FORTS", and a null result returns before the
			// strategy is built.
			_ri = this._trader.Securities.FirstOrDefault(security => security.Id == "RIH7@FORTS");
			if (this._ri != null)
			{
				this._trader.RegisterMarketDepth(this._ri);
				this._trader.RegisterSecurity(this._ri);
				this._trader.RegisterTrades(this._ri);
			}
			else
			{
				Console.WriteLine("Инструмент не найден");
				return;
			}


			try
			{
				this._strategy = new Strategy02()
				{
					Connector = _trader,
					Portfolio = _portfolio,
					Security = _ri,
					Volume = 1,

				};
				this._strategy.PositionChanged += () => this.GuiAsync(() =>
				{
					Console.WriteLine("Изменение позы " + this._strategy.Position);
				});
				this._strategy.NewMyTrade += trade => this.GuiAsync(() =>
				{
					Console.WriteLine("Событие появления новых сделок, по нашим заявкам" + _strategy.MyTrades.Count());

				});
				this._strategy.OrderRegistered += order => this.GuiAsync(() =>
				{
					Console.WriteLine("Событие регистрации заявки " + _strategy.Orders.Count());
				});
				this._strategy.OrderRegisterFailed += orderFail => Console.WriteLine(orderFail.Error.Message);
				this._strategy.Start();
			}
			catch (Exception ex)
			{
				// The exception is logged and then rethrown.
				Console.WriteLine(ex.Message, "Ошибка запуска стратегии");
				throw;
			}

		}
	}
}
