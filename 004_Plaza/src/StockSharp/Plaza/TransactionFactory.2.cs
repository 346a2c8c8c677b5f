namespace StockSharp.Plaza
{
	using System;

	using Ecng.Collections;

	using StockSharp.Algo;
	using StockSharp.BusinessEntities;

	/// <summary>
	/// Фабрика торговых транзакций.
	/// </summary>
	public class TransactionFactory
	{
		/// <summary>
		/// Maps each message type to the fixed numeric code written into its type field. Each type
		/// and each code appears only once, so the set can be looked up from either side.
		/// </summary>
		private static readonly PairSet<string, int> _tableTypes = new PairSet<string, int>
		{
			{ MessageTypes.OrderRegister, 36 },
			{ MessageTypes.OrderCancel, 37 },
			{ MessageTypes.RepoOrders, 38 },
			{ MessageTypes.OrderReRegister, 39 },
			{ MessageTypes.CommonLimit, 15 },
			{ MessageTypes.Commit, 40 },
			{ MessageTypes.BaseAssetLimit, 4 },
			{ MessageTypes.MultiCurrencyLimit, 33 },
			{ MessageTypes.MoneyManagment, 14 },
			{ MessageTypes.SetLimit, 7 },
			{ MessageTypes.Rollback, 16 },
			{ MessageTypes.BrokerCodeCheck, 1034 },
			{ MessageTypes.OrderCancelGroup, 41 },
			{ MessageTypes.OrderReRegisterMulti, 42 },
			{ MessageTypes.OrderCancelMulti, 43 },
			{ MessageTypes.OrderMulti, 44 },
			{ MessageTypes.ExpirationChange, 17 },
			{ MessageTypes.IntClearingCurrencyPairImpControl, 12 },
		};

		private readonly PlazaSession _connectionInfo;
		private readonly TransactionIdGenerator _tranIdGenerator;
		private IMessageFactory _tableBundle;

		internal TransactionFactory(PlazaSession connectionInfo, TransactionIdGenerator tranIdGenerator)
		{
			if (connectionInfo == null)
				throw new ArgumentNullException("connectionInfo");

			if (tranIdGenerator == null)
				throw new ArgumentNullException("tranIdGenerator");

			_connectionInfo = connectionInfo;
			_tranIdGenerator = tranIdGenerator;
		}

		/// <summary>
		/// The decoder is created lazily on first use and then reused for every message this
		/// factory builds. The check is not locked, so two threads calling at the same time could
		/// each create one.
		/// </summary>
		private IMessageFactory TableBundle
		{
			get
			{
				if (_tableBundle == null)
				{
					_tableBundle = ImplementationFactory.CreateDecoder();
					_tableBundle.SetOption(TableItemNames.TABLE_NAME, string.Empty);
				}

				return _tableBundle;
			}
		}

		/// <summary>
		/// Создать транзакцию, операция регистрации новой заявки.
		/// </summary>
		/// <param name="order">Заявка, по которой создаётся транзакция.</param>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction CreateRegister(Order order)
		{
			if (order == null)
				throw new ArgumentNullException("order");

			// Option orders are built with the group-cancel message type, and all other securities
			// with the register type. Both use the order's own transaction id rather than a new
			// one.
			return Create(order.Security.Type == SecurityTypes.Option ? MessageTypes.OrderCancelGroup : MessageTypes.OrderRegister, order.TransactionId, order);
		}

		/// <summary>
		/// Создать транзакцию, операция снятия заявки.
		/// </summary>
		/// <param name="order">Заявка, по которой создаётся транзакция.</param>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction CreateCancel(Order order)
		{
			if (order == null)
				throw new ArgumentNullException("order");

			// A cancel gets a freshly generated id because it is a new transaction, separate from
			// the order's registration.
			return Create(order.Security.Type == SecurityTypes.Option ? MessageTypes.OrderReRegisterMulti : MessageTypes.OrderCancel, _tranIdGenerator.GetNextId(), order);
		}

		/// <summary>
		/// Создать транзакцию для групповой отмены заявок.
		/// </summary>
		/// <param name="securityType">Тип инструмента, по которому заявки были выставлены.</param>
		/// <param name="orders">Отменяемые заявки.</param>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction CreateCancelGroup(SecurityTypes securityType, params Order[] orders)
		{
			return Create(securityType == SecurityTypes.Option ? MessageTypes.OrderCancelMulti : MessageTypes.RepoOrders, _tranIdGenerator.GetNextId(), orders);
		}

		/// <summary>
		/// Создать транзакцию, операция перемещения заявки.
		/// </summary>
		/// <param name="firstOrder">Первая заявка, по которой создаётся транзакция.</param>
		/// <param name="secondOrder">Вторая заявка, по которой создаётся транзакция.</param>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction CreateReRegister(Order firstOrder, Order secondOrder)
		{
			if (firstOrder == null)
				throw new ArgumentNullException("firstOrder");

			if (secondOrder == null)
				throw new ArgumentNullException("secondOrder");

			// A single move reuses the new order's transaction id, so a reply can be matched to
			// that order. The option check looks only at the first order.
			return Create(firstOrder.Security.Type == SecurityTypes.Option ? MessageTypes.OrderMulti : MessageTypes.OrderReRegister, secondOrder.TransactionId, firstOrder, secondOrder);
		}

		/// <summary>
		/// Создать транзакцию, операция атомарного перемещения пары заявок.
		/// </summary>
		/// <param name="firstOrder1">Первая заявка, снимаемая в паре.</param>
		/// <param name="secondOrder1">Первая вновь выставленная заявка в паре.</param>
		/// <param name="firstOrder2">Вторая заявка, снимаемая в паре.</param>
		/// <param name="secondOrder2">Вторая вновь выставленная заявка в паре.</param>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction CreateReRegisterPair(Order firstOrder1, Order secondOrder1, Order firstOrder2, Order secondOrder2)
		{
			if (firstOrder1 == null)
				throw new ArgumentNullException("firstOrder1");

			if (secondOrder1 == null)
				throw new ArgumentNullException("secondOrder1");

			if (firstOrder2 == null)
				throw new ArgumentNullException("firstOrder2");

			if (secondOrder2 == null)
				throw new ArgumentNullException("secondOrder2");

			// A paired move gets a new id of its own, since it spans two new orders and no single
			// order's id fits. The message type depends only on the first order's security.
			return Create(firstOrder1.Security.Type == SecurityTypes.Option ? MessageTypes.OrderMulti : MessageTypes.OrderReRegister, _tranIdGenerator.GetNextId(), firstOrder1, secondOrder1, firstOrder2, secondOrder2);
		}

		/// <summary>
		/// Создать транзакцию, операция изменения лимита.
		/// </summary>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction CreateChangeMoneyLimit()
		{
			return Create(MessageTypes.BaseAssetLimit, _tranIdGenerator.GetNextId());
		}

		/// <summary>
		/// Создать транзакцию, операция добавления денежного лимита.
		/// </summary>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction CreateSetMoneyLimit()
		{
			return Create(MessageTypes.CommonLimit, _tranIdGenerator.GetNextId());
		}

		/// <summary>
		/// Создать транзакцию, операция изменения параметра вечной заявки.
		/// </summary>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction CreateChangeExpiration()
		{
			return Create(MessageTypes.IntClearingCurrencyPairImpControl, _tranIdGenerator.GetNextId());
		}

		/// <summary>
		/// Создать транзакцию, операция изменения денежного лимита по банку.
		/// </summary>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction CreateChangeBaseAssetLimit()
		{
			return Create(MessageTypes.MultiCurrencyLimit, _tranIdGenerator.GetNextId());
		}

		/// <summary>
		/// Создать транзакцию, операция добавления строчного лимита.
		/// </summary>
		/// <param name="securityType">Тип инструмента, устанавливаемого лимита.</param>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction CreateChangeLimit(SecurityTypes securityType)
		{
			return Create(securityType == SecurityTypes.Option ? MessageTypes.ExpirationChange : MessageTypes.CommonLimit, _tranIdGenerator.GetNextId());
		}

		private Transaction Create(string message, long id, params Order[] orders)
		{
			// Create has no check of its own on the message name, so a name missing from the code
			// table fails at the lookup only after the raw message has been built.
			var banner = TableBundle.CreateMessage(message);

			var transaction = new Transaction(banner, message, id, orders);

			// Address, category and numeric type are stamped on every transaction in the same way,
			// so none of the callers set them.
			transaction
				.SetAddress(_connectionInfo.GetCachedKey())
				.SetCategory("STOCK_SHARP_TRANS_INFO")
				.SetMsgType(_tableTypes[message]);

			return transaction;
		}
	}
}
