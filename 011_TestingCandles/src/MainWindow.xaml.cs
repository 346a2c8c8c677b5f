/*
 * Runs a StockSharp history emulation over hard-coded daily candles for two securities, with one
 * strategy per security that writes each received candle to debug output. The window constructor
 * builds the securities, portfolio, log manager and HistoryEmulationConnector, attaches handlers
 * and connects. On Connected, each security's getCandles is registered as its candle history
 * source. Each NewSecurity event registers that security and creates its strategy, and once every
 * listed security has been seen, all strategies start and then the emulation starts. The
 * connector, portfolio, log manager and strategy list are static fields that the nested strategy
 * class also reads.
 */
using Ecng.Serialization;
using StockSharp.Localization;
using StockSharp.Messages;
using StockSharp.BusinessEntities;
using StockSharp.Algo;
using StockSharp.Algo.Strategies;
using StockSharp.Xaml;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using StockSharp.Logging;
using StockSharp.Algo.Latency;
using StockSharp.Algo.Storages;
using Ecng.Common;
using Ecng.Xaml;
using StockSharp.Algo.Testing;
using StockSharp.Algo.Strategies.Indicators;
using StockSharp.Algo.Candles;
using StockSharp.Algo.Indicators;
using Ecng.Reflection;
using StockSharp.Algo.Strategies.Testing;
using System.Diagnostics;

namespace TestingCandles
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Pairs a Security with an in-memory list of candles that serves as its emulated history.
        /// </summary>
        public class ASecurity
        {
            InMemoryExchangeInfoProvider exchange_info_provider;
            public Security security { get; set; }
            public CandleSeries serie { get; set; }
            /// <summary>
            /// Every instance gets the same three finished one-day candles, opening May 7, 8 and 9
            /// of 2018 at 10:00 +03:00, whatever the code.
            /// </summary>
            List<Candle> candles_source;
            public ASecurity(string _code)
            {
                exchange_info_provider = new InMemoryExchangeInfoProvider();
                candles_source = new List<Candle>()
                {
                    new TimeFrameCandle()
                    {
                        OpenPrice = 2,
                        ClosePrice = 3,
                        HighPrice = 4,
                        LowPrice = 1,
                        TotalVolume = 5,
                        OpenTime = new DateTimeOffset(2018, 5, 7, 10, 0, 0, TimeSpan.FromHours(3)),
                        TimeFrame = TimeSpan.FromDays(1),
                        State = CandleStates.Finished
                    },
                    new TimeFrameCandle()
                    {
                        OpenPrice = 3,
                        ClosePrice = 3,
                        HighPrice = 5,
                        LowPrice = 2,
                        TotalVolume = 4,
                        OpenTime = new DateTimeOffset(2018, 5, 8, 10, 0, 0, TimeSpan.FromHours(3)),
                        TimeFrame = TimeSpan.FromDays(1),
                        State = CandleStates.Finished
                    },
                    new TimeFrameCandle()
                    {
                        OpenPrice = 3,
                        ClosePrice = 2,
                        HighPrice = 5,
                        LowPrice = 2,
                        TotalVolume = 6,
                        OpenTime = new DateTimeOffset(2018, 5, 9, 10, 0, 0, TimeSpan.FromHours(3)),
                        TimeFrame = TimeSpan.FromDays(1),
                        State = CandleStates.Finished
                    },
                };
                security = new Security();
                security.Code = _code;
                // Id and Name both become the code plus "@TQBR", e.g. "GASP@TQBR"; the board is
                // then created or fetched by the board code parsed from that id.
                security.Id = security.Name = _code + "@TQBR";
                var id = MessageConverterHelper.ToSecurityId(security.Name);
                security.Board = exchange_info_provider.GetOrCreateBoard(id.BoardCode);
            }
            /// <summary>
            /// Returns the candles whose open date matches the requested date by year, month and
            /// day, as messages; a request for 2018-05-08 yields only the second candle, and any
            /// date outside May 7–9 yields an empty sequence.
            /// </summary>
            public IEnumerable<Message> getCandles(DateTimeOffset d)
            {
                return candles_source.Where(c => (c.OpenTime.Date.Year==d.Date.Year)&&(c.OpenTime.Date.Month == d.Date.Month) && (c.OpenTime.Date.Day == d.Date.Day)).Select(t => t.ToMessage());
            }
        }
        public class SomeStrategy : Strategy
        {
            private CandleManager candle_manager;
            private ASecurity sec;
            public SomeStrategy(ASecurity _sec)
            {
                sec = _sec;
                // Reads the static ht_connector, so the window constructor must assign it before
                // any strategy is built.
                this.SetCandleManager(new CandleManager(ht_connector));
            }
            protected override void OnStarted()
            {
                // The cast relies on the CandleManager set in the constructor.
                candle_manager = (CandleManager)this.GetCandleManager();
                candle_manager.LogLevel = LogLevels.Debug;
                log_manager.Sources.Add(candle_manager);
                // The series is stored on the shared ASecurity object, so it belongs to the one
                // strategy made for that security.
                sec.serie = new CandleSeries(typeof(TimeFrameCandle), sec.security, TimeSpan.FromDays(1));
                candle_manager.Start(sec.serie);
                // The rule is applied to this strategy, so each finished candle of the series
                // reaches processCandle through the strategy's rules.
                candle_manager.WhenCandles(sec.serie).Do(candle => processCandle(candle)).Apply(this);
                base.OnStarted();
            }
            public void processCandle(Candle candle)
            {
                Debug.WriteLine("{0} | {1}", sec.security, candle);
            }
        }
        public static HistoryEmulationConnector ht_connector;
        public static StockSharp.BusinessEntities.Portfolio portfolio;
        public List<ASecurity> securities;
        public static LogManager log_manager;

        /// <summary>
        /// Counts NewSecurity events; reaching securities.Count triggers the start of all
        /// strategies and the emulation.
        /// </summary>
        int processed_securities_count = 0;
        public static List<SomeStrategy> strategies = new List<SomeStrategy>();
        public MainWindow()
        {
            int money = 1000000;
            InitializeComponent();
            log_manager = new LogManager();
            var listener = new FileLogListener("sample.log");
            log_manager.Listeners.Add(listener);
            securities = new List<ASecurity>()
            {
                new ASecurity("GASP"),
                new ASecurity("LKOH")

            };
            portfolio = new StockSharp.BusinessEntities.Portfolio() { BeginValue = money, Name = "TestPortfolio" };
            ht_connector = new HistoryEmulationConnector(securities.Select(s => s.security), new[] { portfolio });
            ht_connector.EmulationAdapter.Emulator.Settings.MatchOnTouch = true;
            ht_connector.HistoryMessageAdapter.StartDate = new DateTimeOffset(2018, 5, 7, 10, 0, 0, TimeSpan.FromHours(3));
            // The emulation runs from the first candle's open time to the third one's, May 7 to
            // May 9 of 2018 at 10:00 +03:00.
            ht_connector.HistoryMessageAdapter.StopDate = new DateTimeOffset(2018, 5, 9, 10, 0, 0, TimeSpan.FromHours(3));
            ht_connector.HistoryMessageAdapter.MarketTimeChangedInterval = TimeSpan.FromMinutes(15);
            ht_connector.MarketTimeChangedInterval = TimeSpan.FromMinutes(15);
            ht_connector.LogLevel = LogLevels.Debug;

            log_manager.Sources.Add(ht_connector);
            // Handlers are attached before Connect so the events it raises are not missed.
            ht_connector.Connected += Ht_connector_Connected;
            ht_connector.NewSecurity += Ht_connector_NewSecurity;
            ht_connector.Connect();
        }

        private void Ht_connector_StateChanged()
        {
        }

        private void Ht_connector_NewSecurity(Security security)
        {
            ht_connector.RegisterSecurity(security);
            ht_connector.RegisterTrades(security);
            // Matches the ASecurity by code; with no match the strategy receives null and its
            // OnStarted would dereference it.
            var s = new SomeStrategy(securities.FirstOrDefault(item => item.security.Code == security.Code)) { Volume = 1, Portfolio = portfolio, Security = security, Connector = ht_connector };
            s.LogLevel = LogLevels.Debug;
            s.Name = string.Format("strategy_{0}", security);
            s.DisposeOnStop = true;
            log_manager.Sources.Add(s);
            strategies.Add(s);
            processed_securities_count++;
            // Strategies start before ht_connector.Start so their candle subscriptions exist
            // before history data flows; with two securities this happens on the second event.
            if (processed_securities_count == securities.Count)
            {
                foreach (SomeStrategy strategy in strategies)
                    strategy.Start();
                ht_connector.Start();
            }
        }

        /// <summary>
        /// Registers each security's getCandles as the source of one-day time-frame candles for the
        /// emulation.
        /// </summary>
        private void Ht_connector_Connected()
        {
            foreach (ASecurity sec in securities)
                ht_connector.RegisterHistorySource(sec.security, MarketDataTypes.CandleTimeFrame, TimeSpan.FromDays(1), sec.getCandles);
        }
    }
}
