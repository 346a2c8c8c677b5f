/*
 * Connects a WPF window to a QUIK terminal through the StockSharp Lua FIX settings and prints
 * market events to the console. On a button click, the window builds the connector once and keeps
 * it in the Trader field. It then subscribes handlers that register market depth, security data
 * and trades for a few security identifiers as they arrive, and calls Connect. A second builder
 * wraps the market data adapter of a QUIK connector in a real-time emulation trader with a local
 * portfolio.
 */
using System;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using StockSharp.Algo.Candles;
using StockSharp.Algo.Commissions;
using StockSharp.Algo.Positions;
using StockSharp.Algo.Slippage;
using StockSharp.Algo.Strategies;
using StockSharp.Algo.Testing;
using StockSharp.BusinessEntities;
using StockSharp.Logging;
using StockSharp.Messages;
using StockSharp.Algo;
using StockSharp.Quik;
using Ecng.Common;
using MoreLinq;

namespace Test
{
    /// <summary>
    /// MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Shared connector. It is null until the first click, and later clicks reuse it.
        /// </summary>
        public Connector Trader;

        public MainWindow()
        {
            InitializeComponent();
        }

        private QuikTrader RealQuikConnector()
        {
            // The Ecng To<T> helper converts the string settings into the EndPoint and
            // SecureString types these properties take.
            QuikTrader trader = new QuikTrader
            {
                LuaLogin = "quik",
                LuaFixServerAddress = "127.0.0.1:5001".To<EndPoint>(),
                LuaPassword = "quik".To<System.Security.SecureString>(),
            };
            return trader;
        }

        private RealTimeEmulationTrader<StockSharp.Messages.IMessageAdapter> EmulationQuikConnector()
        {
            // This value becomes the BeginValue of the emulated portfolio below.
            var initialBalance = 100000;

            var trader = new QuikTrader
            {
                LuaFixServerAddress = "127.0.0.1:5001".To<EndPoint>(),
                LuaLogin = "quik",
                LuaPassword = "quik".To<System.Security.SecureString>(),
                LogLevel = LogLevels.Debug,
                UpdateSecurityByLevel1 = true
            };

            // Only this connector's market data adapter is passed on, and the QUIK connector
            // itself is not returned.
            var emuAdapter = trader.MarketDataAdapter;

            var emuPortfolio = new Portfolio
            {
                Name = "Симулятор",
                BeginValue = initialBalance,
            };

            var emulationTrader = new RealTimeEmulationTrader<IMessageAdapter>(emuAdapter, emuPortfolio, true);
            return emulationTrader;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            #region "Инициализация"
            // The null check subscribes the handlers only once. Without it, each click would add
            // another set of handlers and every event would print several times.
            if (Trader==null)
            {
                Trader = RealQuikConnector();
                Trader.NewSecurities += securities => securities.ForEach(s =>
                {
                    try
                    {
                        // Identifiers are compared exactly, so the same share under either board
                        // code is registered. Any security not matched here or below is ignored.
                        if ((s.Id == "SBER@TQBR") || (s.Id == "SBER@QJSIM"))
                        {
                            Trader.RegisterMarketDepth(s);
                            Trader.RegisterSecurity(s);
                            Trader.RegisterTrades(s);
                            Console.WriteLine("{0} - зарегестрирован, все ок", s);
                        }

                        if (s.Id == "RIM8@FORTS")
                        {
                            Trader.RegisterMarketDepth(s);
                            Trader.RegisterSecurity(s);
                            Trader.RegisterTrades(s);
                            Console.WriteLine("{0} - зарегестрирован, все ок", s);
                        }
                    }
                    catch (Exception exc)
                    {
                        Console.WriteLine(exc.Message, " Ошибка регистрации ", s);
                        // After printing, the exception is rethrown so it leaves the event
                        // handler.
                        throw;
                    }
                });

                Trader.NewPortfolio += portfolio =>
                {
                    Console.WriteLine("Получен портфель - {0}", portfolio.Name);
                };

                Trader.NewTrades += a =>
                {
                    Console.WriteLine("Событие NewTrades");
                };

                Trader.ValuesChanged += (sec, b, c, d) =>
                {
                    Console.Write("Событие ValuesChanged ");
                    // LastTrade stays null until a trade for the security has been received, so it
                    // is checked before its price is read.
                    if (sec.LastTrade != null)
                        Console.WriteLine("LastTrade.Price={0} AsksCount={1}", sec.LastTrade.Price, sec.AsksCount);
                    else
                        Console.WriteLine("LastTrade.Price=null");
                };
                Trader.SecuritiesChanged += sec =>
                {
                    Console.Write("Событие SecuritiesChanged");
                    // Only the last security of each changed batch is inspected and printed.
                    if (sec.Last().LastTrade != null)
                        Console.WriteLine("LastTrade.Price={0} AsksCount={1}", sec.Last().LastTrade.Price, sec.Last().AsksCount);
                    else
                        Console.WriteLine("LastTrade.Price=null");
                };
            }
            // Connect runs on every click. The handlers above are attached before it so that
            // events raised after connecting are caught.
            Trader.Connect();
            #endregion
        }

    }
}
