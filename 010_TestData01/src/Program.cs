/*
 * Connects to a local QUIK terminal through StockSharp, registers every received portfolio and
 * three fixed instruments, then checks incoming trades against the current best bid and ask. Main
 * subscribes the handlers, connects, and blocks on _handler until the securities handler has found
 * all three instruments, then sets _startTime thirty seconds ahead. Trade checks run in the
 * connector's event callbacks and read _startTime and the instruments' quotes.
 */
using System;
using System.Diagnostics;
using System.Threading;
using MoreLinq;
using StockSharp.Quik;
using StockSharp.BusinessEntities;


namespace TestData01
{
    class Program
    {
        private static QuikTrader _connector;
        private static Portfolio _portfolio;
        private static Security _security;
        private static Security _ri;
        private static Security _si;
        private static Security _sb;

        /// <summary>
        /// Set by the securities handler once SI, RI and SBER are all stored; Main waits on it
        /// before setting the start time.
        /// </summary>
        private static AutoResetEvent _handler;

        private static DateTime _startTime;

        static void Main(string[] args)
        {
            _connector = new QuikTrader(QuikTerminal.GetDefaultPath());
            _handler = new AutoResetEvent(false);

            _connector.Connected += () => { Console.WriteLine("Соединение установлено!"); };
            _connector.Disconnected += () => { Console.WriteLine("Соединение разорвано!"); };

            _connector.NewPortfolios += portfolios => portfolios.ForEach(portfolio => 
            {
                Console.WriteLine("Получен портфель: {0}",portfolio.Name);
                // ReSharper disable once PossibleMultipleEnumeration
                _connector.RegisterPortfolio(portfolio);
                // Every portfolio is registered, but only the one with this exact name is kept.
                if (portfolio.Name == "7600v7m") _portfolio = portfolio;
            });


            _connector.NewSecurities += _connector_NewSecurities;
            _connector.NewTrades += Connector_NewTrades;
            _connector.Connect();
            // Waits with no timeout, so Main stays here if any of the three instruments never
            // arrives.
            _handler.WaitOne();
            _startTime = DateTime.Now + TimeSpan.FromSeconds(30);
            Console.WriteLine("Время старта = {0} смотри окно вывода ",_startTime);
            // Waits for a key before disconnecting; the loop afterwards keeps reading until a line
            // equals Q in any case.
            Console.Read();
            _connector.Disconnect();

            while (Console.ReadLine().ToUpper() != "Q") { }
        }

        static void _connector_NewSecurities(System.Collections.Generic.IEnumerable<Security> securities)
        {
            securities.ForEach(s => 
            {
                if (s.Id == "SIH7@FORTS") { Registracija(s); _si = s; }
                if (s.Id == "RIH7@FORTS") { Registracija(s); _ri = s; _security = s; }
                if (s.Id == "SBER@TQBR") { Registracija(s); _sb = s;}
            });
            // Runs after each batch, so the three instruments may arrive in separate calls.
            if (_si != null && _ri != null && _sb != null) _handler.Set();
        }

        private static void Registracija(Security security)
        {
           try
            {
                _connector.RegisterSecurity(security);
                _connector.RegisterTrades(security);
                Console.WriteLine("{0} - зарегестрирован, все ок", security);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.Message, " Ошибка регистрации ", security);
                // The rethrow leaves ForEach, so later securities in the same batch are not
                // checked.
                throw;
            }
        }


        // Добавляем новые тики для предварительной обработки
        static void Connector_NewTrades(System.Collections.Generic.IEnumerable<Trade> trades)
        {
            // Uses return, not continue: the first early trade, or missing quotes, drops the rest
            // of the batch.
            foreach (var trade in trades)
                if (trade.Time.DateTime <= _startTime) return;
                else
                {
                    if (trade.Security.BestAsk == null || trade.Security.BestBid == null) return;
                    // With bid 100 and ask 101, a trade at 102 is printed; one at 100.5 is not.
                    if (trade.Price > trade.Security.BestAsk.Price || trade.Price < trade.Security.BestBid.Price)
                    {
                        Debug.Print("Сбой {0} время {1} price {2} ОИ {3} Пок {4} Прод {5} BestAsk={6} BestBid={7} LastTrade={8}",
                            trade.Security, trade.Time.DateTime, trade.Price, trade.OpenInterest, trade.Security.AsksCount,
                            trade.Security.BidsCount, trade.Security.BestAsk, trade.Security.BestBid, trade.Security.LastTrade.Price);
                    }
                }
        }
    }
}
