namespace StockSharp.Plaza
{
	using System;
	using System.Net;
	using System.Collections.Generic;
	using System.Linq;
	using System.Security;

	using Ecng.Common;
	using Ecng.Collections;
	using Ecng.ComponentModel;
	using Ecng.Interop;
	using Ecng.Localization;
	using Ecng.Serialization;
	using Ecng.Net;

	using StockSharp.Messages;
	using StockSharp.BusinessEntities;
	using StockSharp.Algo;
	using StockSharp.Plaza.Metadata;

	/// <summary>
	/// Подключение к торговой системе через Plaza.
	/// </summary>
	[IconAttribute("Plaza_logo.png", false)]
	public class PlazaTrader : Connector
	{
		private readonly PlazaMessageAdapter _adapter;
		private readonly object _routerSync = new object();
		private PlazaRouter _router;

		/// <summary>
		/// Создать <see cref="PlazaTrader"/>.
		/// </summary>
		public PlazaTrader()
		{
			// The adapter shares the connector's TransactionIdGenerator, so the ids it assigns
			// come from the same sequence the connector uses.
			_adapter = new PlazaMessageAdapter(TransactionIdGenerator);

			// Registering the adapter here is what lets messages passed to SendInMessage reach it.
			// Every setting below only forwards to this instance.
			Adapter.InnerAdapters.Add(_adapter);
		}

		/// <summary>
		/// Использовать подключение через интерфейс CGate.
		/// </summary>
		public bool IsCGate
		{
			get { return _adapter.IsCGate; }
			set { _adapter.IsCGate = value; }
		}

		/// <summary>
		/// Ключ подключения к серверу CGate.
		/// </summary>
		public string CGateKey
		{
			get { return _adapter.CGateKey; }
			set { _adapter.CGateKey = value; }
		}

        /// <summary>
        /// Логин для подключения к торговой системе.
        /// </summary>
        public string Login
        {
            get { return _adapter.Login; }
            set { _adapter.Login = value; }
        }

        /// <summary>
        /// Пароль для подключения к торговой системе.
        /// </summary>
		public string Password
        {
			// The adapter stores the password as a SecureString. This getter converts it back to a
			// plain string on every read, and the setter converts on every write.
			get { return _adapter.Password.To<string>(); }
			set { _adapter.Password = value.To<SecureString>(); }
        }

        /// <summary>
        /// IP-адрес и порт шлюза для подключения к торговой системе.
        /// </summary>
        public EndPoint Address
		{
			get { return _adapter.Address; }
			set { _adapter.Address = value; }
		}

        /// <summary>
        /// Имя приложения.
        /// </summary>
		public string AppName
        {
			get { return _adapter.AppName; }
			set { _adapter.AppName = value; }
        }

        /// <summary>
        /// Таймаут опроса соединений.
        /// </summary>
        public TimeSpan PollTimeOut
        {
            get { return _adapter.PollTimeOut; }
            set { _adapter.PollTimeOut = value; }
        }

		/// <summary>
		/// Использовать локальный протокол.
		/// </summary>
		public bool UseLocalProtocol
		{
			get { return _adapter.UseLocalProtocol; }
			set { _adapter.UseLocalProtocol = value; }
		}

		/// <summary>
		/// Потеряно ли управляющее соединение.
		/// </summary>
		public bool IsControlConnectionLost
		{
			get { return _adapter.IsControlConnectionLost; }
			set { _adapter.IsControlConnectionLost = value; }
		}

		/// <summary>
		/// Код брокера.
		/// </summary>
		public string BrokerCode
		{
			get { return _adapter.BrokerCode; }
			set { _adapter.BrokerCode = value; }
		}

		/// <summary>
		/// Менеджер потоков репликации.
		/// </summary>
		public PlazaStreamManager StreamManager
		{
			get { return _adapter.StreamManager; }
		}

		/// <summary>
		/// Путь к файлу с ревизиями.
		/// </summary>
		public string RevisionPath
		{
			// RevisionPath and ConfigPath live on the stream manager owned by the adapter, so they
			// are reached through StreamManager rather than the adapter itself.
			get { return StreamManager.RevisionManager.RevisionPath; }
			set { StreamManager.RevisionManager.RevisionPath = value; }
		}

		/// <summary>
		/// Путь к файлу конфигурации.
		/// </summary>
		public string ConfigPath
		{
			get { return StreamManager.ConfigPath; }
			set { StreamManager.ConfigPath = value; }
		}

		/// <summary>
		/// Создавать биржевой стакан из потока лога заявок.
		/// </summary>
		public override bool CreateDepthFromOrdersLog
		{
			get { return _adapter.CreateDepthFromOrdersLog; }
			set { _adapter.CreateDepthFromOrdersLog = value; }
		}

		/// <summary>
		/// Создавать тики из потока лога заявок.
		/// </summary>
		public override bool CreateTradesFromOrdersLog
		{
			get { return _adapter.CreateTradesFromOrdersLog; }
			set { _adapter.CreateTradesFromOrdersLog = value; }
		}

		/// <summary>
		/// Регистратор состояний потоков.
		/// </summary>
		public PlazaTableRegistry TableRegistry
		{
			get { return _adapter.TableRegistry; }
		}

		/// <summary>
		/// Транзакционный роутер.
		/// </summary>
		public PlazaRouter Router
		{
			get
			{
				// The router is built on first access and then cached. The lock makes concurrent
				// first readers share one PlazaRouter bound to this connector instead of each
				// creating its own.
				lock (_routerSync)
					return _router ?? (_router = new PlazaRouter(this));
			}
		}

		/// <summary>
		/// Менеджер транзакций.
		/// </summary>
		public TransactionManager TransactionManager
		{
			get { return _adapter.TransactionManager; }
		}

		/// <summary>
		/// Обрабатывать только системные сделки.
		/// </summary>
		public bool OnlySystemTrades
		{
			get { return _adapter.OnlySystemTrades; }
			set { _adapter.OnlySystemTrades = value; }
		}

		/// <summary>
		/// Таблица с биржевым стаканом по-умолчанию для фьючерсов.
		/// </summary>
		public PlazaTable DefaultFutureDepthTable
		{
			get { return _adapter.DefaultFutureDepthTable; }
			set { _adapter.DefaultFutureDepthTable = value; }
		}

		/// <summary>
		/// Таблица с биржевым стаканом по-умолчанию для опционов.
		/// </summary>
		public PlazaTable DefaultOptionDepthTable
		{
			get { return _adapter.DefaultOptionDepthTable; }
			set { _adapter.DefaultOptionDepthTable = value; }
		}

		/// <summary>
		/// Таблицы данных, указанные в качестве получаемых.
		/// </summary>
		public ISynchronizedCollection<PlazaTable> Tables
		{
			// SyncTables rewrites this same collection in place under its SyncRoot. Enumerate it
			// while holding that root to avoid seeing it mid-rebuild.
			get { return TableRegistry.SelectedTables; }
		}

		/// <summary>
		/// Отменить заявки.
		/// </summary>
		/// <param name="transactionId">Идентификатор транзакции.</param>
		/// <param name="isStopOrder">Признак, является ли заявка стоп-заявкой.</param>
		/// <param name="portfolio">Портфель. Если портфель не указан (<see langword="null" />), то заявки отменяются по всем портфелям.</param>
		/// <param name="direction">Направленность (покупка/продажа). Если значение равно <see langword="null" />, то отзываются все заявки.</param>
		/// <param name="board">Торговая площадка. Если площадка не указана (<see langword="null" />), то заявки отменяются по всем площадкам.</param>
		/// <param name="security">Инструмент. Если значение равно <see langword="null" />, то отменяются все заявки по указанным параметрам.</param>
		protected override void OnCancelOrders(long transactionId, bool? isStopOrder = null, Portfolio portfolio = null, Sides? direction = null, ExchangeBoard board = null, Security security = null)
		{
			// если инструмент не задан, то отменяем все подходящие заявки
			if (security == null)
				this.CancelOrders(Orders, isStopOrder, portfolio, direction, board);
			else
				base.OnCancelOrders(transactionId, isStopOrder, portfolio, direction, board, security);
		}

		/// <summary>
		/// Перерегистрировать заявку.
		/// </summary>
		/// <param name="oldOrder">Перерегистрируемая заявка.</param>
		/// <param name="newOrder">Новая заявка.</param>
		protected override void OnReRegisterOrder(Order oldOrder, Order newOrder)
		{
			// если возможна, то используем атомарную перерегистрацию
			if (IsSupportAtomicReRegister)
			{
				// The replacement goes out as a single replace message, with the security id
				// resolved from the new order's security rather than the old one's.
				SendInMessage(oldOrder.CreateReplaceMessage(newOrder, GetSecurityId(newOrder.Security)));
			}
			else
				base.OnReRegisterOrder(oldOrder, newOrder);
		}

		/// <summary>
		/// Перерегистрировать заявку.
		/// </summary>
		/// <param name="oldOrder1">Перерегистрируемая заявка 1.</param>
		/// <param name="newOrder1">Новая заявка 1.</param>
		/// <param name="oldOrder2">Перерегистрируемая заявка 2.</param>
		/// <param name="newOrder2">Новая заявка 2.</param>
		protected override void OnReRegisterOrderPair(Order oldOrder1, Order newOrder1, Order oldOrder2, Order newOrder2)
		{
			// если возможна, то используем атомарную перерегистрацию
			if (IsSupportAtomicReRegister)
			{
				// Both replacements travel in one message. Each new order's security id is
				// resolved on its own, so the pair may span two different securities.
				SendInMessage(oldOrder1.CreateReplaceMessage(newOrder1, GetSecurityId(newOrder1.Security), oldOrder2, newOrder2, GetSecurityId(newOrder2.Security)));
			}
			else
				base.OnReRegisterOrderPair(oldOrder1, newOrder1, oldOrder2, newOrder2);
		}
	}

	/// <summary>
	/// Вспомогательный класс для <see cref="PlazaTableRegistry"/>.
	/// </summary>
	public static partial class PlazaTraderHelper
	{
		/// <summary>
		/// Синхронизировать таблицы.
		/// </summary>
		/// <param name="registry">Регистратор состояний потоков.</param>
		/// <param name="tableIds">Идентификаторы таблиц.</param>
		public static void SyncTables(this PlazaTableRegistry registry, IEnumerable<string> tableIds)
		{
			if (registry == null)
				throw new ArgumentNullException("registry");

			if (tableIds == null)
				throw new ArgumentNullException("tableIds");

			// Clearing and refilling both happen under the collection's SyncRoot. Code that locks
			// the same root therefore never sees the selection empty or half rebuilt between the
			// two steps.
			lock (registry.SelectedTables.SyncRoot)
			{
				registry.SelectedTables.Clear();
				// The Select is lazy, so each id goes through the registry indexer here, inside
				// AddRange, while the lock is held. If a lookup throws, the selection stays
				// cleared, because Clear has already run.
				registry.SelectedTables.AddRange(tableIds.Select(t => registry[t]));
			}
		}
	}
}
