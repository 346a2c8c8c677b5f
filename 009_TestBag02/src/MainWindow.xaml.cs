/*
 * Runs a real-time emulation connector that takes market data from a QUIK Lua adapter and fills
 * orders against an emulated portfolio, then wires its events to the console and the window. The
 * constructor creates the connector, attaches handlers for connection, portfolios, securities and
 * trades, and connects only after that. As securities arrive, three fixed ids are registered, and
 * one of them becomes the instrument that the start button hands to Strategy03 together with the
 * emulated portfolio.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Ecng.Common;
using MoreLinq;
using StockSharp.Algo;
using StockSharp.Algo.Strategies;
using StockSharp.Algo.Testing;
using StockSharp.BusinessEntities;
using StockSharp.Logging;
using StockSharp.Messages;
using StockSharp.Quik;
using Ecng.Xaml;

namespace TestBag02
{
    /// <summary>
    /// Логика взаимодействия для MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// Static, so it is shared by all instances of the window; it stays null until
        /// InitDemoConnect assigns it.
        /// </summary>
        private static RealTimeEmulationTrader<IMessageAdapter> _connector ;
        private Portfolio _portfolio;
        private Strategy _strategy;
	    /// <summary>
	    /// A trade whose time lags TimeHelper.Now by more than three seconds counts as stale and
	    /// leaves tbTime unchanged.
	    /// </summary>
	    private readonly TimeSpan _timeError = TimeSpan.FromSeconds(3);
	    private Security _security, _ri, _si, _mi;
        private LogManager _logManager;
        public MainWindow()
        {
            InitializeComponent();
            _logManager = new LogManager();
            // создаем и регистрируем основные источники.
            _logManager.Listeners.Add(new FileLogListener("log.log") { LogDirectory = "Logs" });

            // Has to run before the subscriptions below, because it is what assigns _connector.
            InitDemoConnect();

            _connector.Connected += () =>
            {
                Console.WriteLine("Соединение установлено! Синхронизация !!!");
                Console.WriteLine(TimeHelper.Now);
                TimeHelper.SyncMarketTime(10000);
                Console.WriteLine(TimeHelper.Now);
            };
            _connector.Disconnected += () => { Console.WriteLine("Соединение разорвано!"); };
            // Every portfolio that arrives is registered, but only the one with the emulated
            // portfolio's name from InitDemoConnect is kept for the strategy.
            _connector.NewPortfolios += portfolios => portfolios.ForEach(portfolio =>
            {
                Console.WriteLine("Получен портфель: {0}", portfolio.Name);
                _connector.RegisterPortfolio(portfolio);
                if (portfolio.Name == "Симулятор") _portfolio = portfolio;
            });
            _connector.NewSecurities += _connector_NewSecurities;
            // The handler is marshalled to the UI thread through GuiAsync; for example, a trade
            // stamped 4 s before now is skipped.
            _connector.NewTrade += trade => this.GuiAsync(() =>
            {
                if (TimeHelper.Now - trade.Time > _timeError) return;
                tbTime.Text = trade.Time.TimeOfDay.ToString();
            });

            // Connecting last means no connector event can fire before its handler is attached.
            _connector.Connect();
           
        }

        private void InitDemoConnect()
        {
            _connector = new RealTimeEmulationTrader<IMessageAdapter>(new QuikTrader { LuaFixServerAddress = QuikTrader.DefaultLuaAddress, LuaLogin = "quik", LuaPassword = "quik".To<System.Security.SecureString>() }.MarketDataAdapter, new Portfolio { Name = "Симулятор", BeginValue = 100000 }, true);
        }

        private void _connector_NewSecurities(IEnumerable<Security> securities)
        {
            securities.ForEach(s =>
            {
                // Ids are matched exactly and others are ignored; the RIM7 future is also stored
                // as _security, the instrument the strategy trades.
                if (s.Id == "MICEXINDEXCF@INDX") { Registracija(s); _mi = s; }
                if (s.Id == "SIM7@FORTS") { Registracija(s); _si = s; }
                if (s.Id == "RIM7@FORTS") { Registracija(s); _ri = s; _security = s; }
            });
        }

        private void Registracija(Security security)
        {
            _connector.RegisterSecurity(security);
            _connector.RegisterTrades(security);
            Console.WriteLine("{0} - зарегестрирован, все ок", security);

        }

        private void btStartStrategy_Click(object sender, RoutedEventArgs e)
        {
            // Both values come from asynchronous connector events, so a click before they arrive
            // only prints a message.
            if (_portfolio == null || _security == null)
            {
                Console.WriteLine("Портфель или инструмент ещё не получены");
                return;
            }
            try
            {
                // Portfolio and Security are whatever has arrived so far; both are known to be set
                // at this point.
                _strategy = new Strategy03
                {
                    Connector = _connector,
                    Portfolio = _portfolio,
                    Security = _security,
                    Volume = 1
                }; 
                // Registering the strategy as a log source sends its log messages to the file
                // listener that the constructor set up.
                _logManager.Sources.Add(_strategy);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.Message, "Ошибка запуска стратегии");
                throw;
            }
            _strategy.PositionChanged += () => this.GuiAsync(() =>
            {
                tbPnL.Text = _strategy.PnL.ToString();
                tbPoz.Text = _strategy.Position.ToString();
            });
            _strategy.Start();
        }

	    // переопределяем метод отработки закрытия окна
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Closing the window before the connector exists skips the dispose.
            if (_connector != null)
				_connector.Dispose();

            base.OnClosing(e);
        }
    }
}
