/*
 * Flips a market position between long and short on fresh ticks, with two flags that gate the next
 * buy and the next sell. OnStarted sets both flags and subscribes to the connector's tick, Level1
 * and own-trade events, and OnStopped removes those handlers, cancels orders and closes the
 * position. Every order gets one-shot rules from AnalizOrder, and these rules set a flag again
 * when the order is canceled, rejected or fully filled.
 */
using System;
using System.Linq;
using Ecng.Common;
using StockSharp.Algo;
using StockSharp.Algo.Candles;
using StockSharp.Algo.Strategies;
using StockSharp.BusinessEntities;
using StockSharp.Messages;
using Candle = StockSharp.Algo.Candles.Candle;
using TimeSpan = System.TimeSpan;

namespace TestBag02
{
    class Strategy03 : Strategy
    {
        private readonly TimeSpan _timeError = TimeSpan.FromSeconds(3);
        /// <summary>
        /// Sending an order clears both flags, and only OnStarted or AnalizOrder's rules set them
        /// again, so no new order is sent until the previous one settles.
        /// </summary>
        private bool _flagBuy;
        private bool _flagSell;

        // переопределяем метод OnStarted
        protected override void OnStarted()
        {
            Console.WriteLine("{0} Strategy OnStarted: {1} BeginValue={2} CurrentValue={3} Position={4}", TimeHelper.Now.TimeOfDay, Name, Portfolio.BeginValue, Portfolio.CurrentValue, Position);
            // Both flags start true, so the first fresh tick sends a buy, and the sell check in
            // the same pass fails because the buy has cleared both flags.
            _flagBuy = true;
            _flagSell = true;
            // подписываемся на событие нового тика
            Connector.NewTrades += Connector_NewTrades;

            Connector.ValuesChanged += Connector_ValuesChanged;

            Connector.NewMyTrades += Connector_NewMyTrades;

            base.OnStarted();
        }

        private void Connector_NewMyTrades(System.Collections.Generic.IEnumerable<MyTrade> trades)
        {
            foreach (var trade in trades)
            {
                Console.WriteLine("{0} Прошла сделка {5} {4} по цене {1}, объём {2}, направление {3}.", TimeHelper.Now.TimeOfDay, trade.Trade.Price, trade.Trade.Volume, trade.Order.Direction, trade.Trade.Security.Code, trade.Trade.Id);
            }

        }

        private void Connector_ValuesChanged(Security security, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<Level1Fields, object>> values, DateTimeOffset serverTime, DateTimeOffset localTime)
        {
            if (TimeHelper.Now - serverTime > _timeError) return;
            if (security.Code == "RIM7")
            {
                var bidsCount = values.FirstOrDefault(kvp => kvp.Key == Level1Fields.BidsCount).Value;
                var asksCount = values.FirstOrDefault(kvp => kvp.Key == Level1Fields.AsksCount).Value;
                var openInterest = values.FirstOrDefault(kvp => kvp.Key == Level1Fields.OpenInterest).Value;
            }
            if (security.Code == "SiM7")
            {
            }
        }

        // обработчик событий о новых тиках
        private void Connector_NewTrades(System.Collections.Generic.IEnumerable<Trade> trades)
        {
            foreach (var trade in trades)
            {
                // A stale tick returns from the whole handler, so later trades in the same batch
                // are not examined; for example, a trade 4 s older than TimeHelper.Now ends the
                // pass.
                if (TimeHelper.Now - trade.Time > _timeError) return;

                if (trade.Security.Code == "MICEXINDEXCF")
                {
                }
                if (trade.Security.Code == "SiM7") {
                }
                if (trade.Security.Code == "RIM7")
                {
                }

                if (_flagBuy && NoActiveOredrs && NoChildrenStrategies)
                {
                    _flagBuy = false;
                    _flagSell = false;
                    // Covers any short position and adds one lot: at Position −1 this buys 2 and
                    // ends at +1, and when flat it buys 1.
                    var vol = (Position < 0 ? (-1 * Position) : 0) + 1;
                    var order = this.BuyAtMarket(vol);
                    AnalizOrder(order);
                    // The rules are attached before RegisterOrder, so events raised during
                    // registration already find them.
                    RegisterOrder(order);

                }

                if (_flagSell && NoActiveOredrs && NoChildrenStrategies)
                {
                    _flagBuy = false;
                    _flagSell = false;
                    // Mirror of the buy size: at Position +1 this sells 2 and ends at −1, so after
                    // the first fill the position keeps swinging between +1 and −1.
                    var vol = (Position > 0 ? Position : 0) + 1;
                    var order = this.SellAtMarket(vol);
                    AnalizOrder(order);
                    RegisterOrder(order);
                }

            }
        }

        private void AnalizOrder(Order order)
        {
            // Each rule fires once and is bound to this strategy through Apply; a cancel or a
            // rejection sets the flag for the order's own side only, so the same direction is
            // retried.
            order.WhenCanceled(Connector).Do(() =>
            {
                Console.WriteLine("{0} Заявка успешно отменена {1} {2} Volume={3} Price={4}", TimeHelper.Now.TimeOfDay, order.Direction, order.Security.Code, order.Volume, order.Price);

                if (order.Direction == Sides.Buy) _flagBuy = true;
                else _flagSell = true;
            }).Once().Apply(this);


            order.WhenRegistered(Connector).Do(() =>
            {
                Console.WriteLine("{0} Заявка успешно зарегестрирована", TimeHelper.Now.TimeOfDay);
            }).Once().Apply(this);

            order.WhenRegisterFailed(Connector).Do(() =>
            {
                Console.WriteLine("{0} Заявка не принята биржей  {1} {2} Volume={3} Price={4}", TimeHelper.Now.TimeOfDay, order.Direction, order.Security.Code, order.Volume, order.Price);

                if (order.Direction == Sides.Buy) _flagBuy = true;
                else _flagSell = true;

            }).Once().Apply(this);
            order.WhenMatched(Connector).Do(() =>
            {
                Console.WriteLine("{0} Заявка {2} {3} полностью исполнена Volume={4}. Позиция {1} AveragePrice={5}", TimeHelper.Now.TimeOfDay, Position, order.Direction, order.Security.Code, order.Volume, order.GetAveragePrice(Connector));
                // After a full fill the next order goes the other way: a long position enables a
                // sell and a short one enables a buy, while a flat position enables neither and
                // trading stops.
                if (Position > 0)
                    _flagSell = true;
                if (Position < 0)
                    _flagBuy = true;
                if (Position == 0)
                    Console.WriteLine("!!!!!!!!!!");

            }).Once().Apply(this);
        }

        private bool NoActiveOredrs { get { return Orders.Count(o => o.State == OrderStates.Active) == 0; } }

        private bool NoPositions { get { return PositionManager.Positions.All(p => p.Value == 0); } }

        /// <summary>
        /// True unless some child strategy implements IStrategyChildStrategyList.
        /// </summary>
        private bool NoChildrenStrategies { get { return !ChildStrategies.Any(s => s is IStrategyChildStrategyList); } }

        // переопределяем метод OnStopped
        protected override void OnStopped()
        {
            // отменяем активные заявки
            CancelActiveOrders();

            // The handlers are removed from the connector here because OnStarted adds them again
            // on each start, and without this every event would be handled twice.
            Connector.NewTrades -= Connector_NewTrades;

            Connector.ValuesChanged -= Connector_ValuesChanged;

            Connector.NewMyTrades -= Connector_NewMyTrades;

            // закрываем позиции по инструменту
            this.ClosePosition();

            // вызываем базовую реализацию, если требуется
            base.OnStopped();
        }
    }
}
