namespace StockSharp.Plaza
{
	using System;

	using Ecng.Collections;
	using Ecng.Common;
	using Ecng.ComponentModel;
	using Ecng.Reflection;

	using StockSharp.Messages;
	using StockSharp.BusinessEntities;
	using StockSharp.Localization;

	/// <summary>
	/// Контейнер, содержащий необходимые данные или результат выполнения транзакции, посылаемой в торговую систему через интерфейс CGate.
	/// </summary>
	public class Transaction
	{
		private string _comment;

		/// <summary>
		/// The constructors are internal, so code outside this assembly obtains Transaction
		/// instances, for example from TransactionFactory, rather than constructing them.
		/// </summary>
		internal Transaction()
		{
			// Both leg prices start from the same decoded string, so a transaction that never sets
			// them carries that value rather than null.
			SecondPrice = StringDecoder.DecodeString(-1919195562);
			FirstPrice = StringDecoder.DecodeString(-1919195562);
		}

		internal Transaction(int id)
			: this()
		{
			Id = id;
		}

		/// <summary>
		/// This constructor chains through Transaction(int) and then the parameterless one, so the
		/// default prices are set before Id, Message and Name.
		/// </summary>
		internal Transaction(int id, string name, Message message)
			: this(id)
		{
			Message = message;
			Name = name;
		}

		/// <summary>
		/// Исходное сообщение.
		/// </summary>
		public Message Message { get; private set; }

		/// <summary>
		/// Имя транзакции.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Внутренний идентификатор.
		/// </summary>
		public int Id { get; private set; }


		/// <summary>
		/// Информация об ошибке при проведении транзакции.
		/// </summary>
		public PlazaException ErrorInfo { get; private set; }

		/// <summary>
		/// Results are set only through these internal setters. Code outside the assembly can read
		/// ErrorInfo, OrderCount and ResultText but cannot change them.
		/// </summary>
		internal void SetErrorInfo(PlazaException errorInfo)
		{
			ErrorInfo = errorInfo;
		}

		/// <summary>
		/// Направление.
		/// </summary>
		public int Direction { get; set; }

		/// <summary>
		/// Идентификатор бумаги.
		/// </summary>
		public string Isin { get; set; }

		/// <summary>
		/// Цена заявки.
		/// </summary>
		public string Price { get; set; }

		/// <summary>
		/// Цена заявки 1.
		/// </summary>
		public string FirstPrice { get; set; }

		/// <summary>
		/// Цена заявки 2.
		/// </summary>
		public string SecondPrice { get; set; }


		/// <summary>
		/// Количество.
		/// </summary>
		public int Volume { get; set; }

		/// <summary>
		/// Количество заявки 1.
		/// </summary>
		public int FirstVolume { get; set; }

		/// <summary>
		/// Количество заявки 2.
		/// </summary>
		public int SecondVolume { get; set; }


		/// <summary>
		/// Значение параметра CheckLimit.
		/// </summary>
		public int CheckLimit { get; set; }

		
		/// <summary>
		/// Идентификатор заявки.
		/// </summary>
		public long OrderId { get; set; }

		/// <summary>
		/// Идентификатор заявки 1.
		/// </summary>
		public long FirstOrderId { get; set; }

		/// <summary>
		/// Идентификатор заявки 2.
		/// </summary>
		public long SecondOrderId { get; set; }


		/// <summary>
		/// Дополнительный код заявки.
		/// </summary>
		public int ExternalId { get; set; }

		/// <summary>
		/// Дополнительный код заявки 1.
		/// </summary>
		public int FirstExternalId { get; set; }

		/// <summary>
		/// Дополнительный код заявки 2.
		/// </summary>
		public int SecondExternalId { get; set; }


		/// <summary>
		/// Клиентский код.
		/// </summary>
		public string ClientCode { get; set; }

		/// <summary>
		/// Режим перемещения.
		/// </summary>
		public int MoveMode { get; set; }

		/// <summary>
		/// Срок действия заявки.
		/// </summary>
		public int TimeInForce { get; set; }

		/// <summary>
		/// Тип заявки.
		/// </summary>
		public int OrderType { get; set; }

		/// <summary>
		/// Комментарий участника торгов.
		/// Максимальная длина (MAXLENGTH=20).
		/// </summary>
		public string Comment
		{
			get { return _comment; }
			set
			{
				// An empty comment is rejected with ArgumentNullException, so once a comment is
				// set it cannot be cleared through this setter.
				if (value.IsEmpty())
					throw new ArgumentNullException("value");

				// Values of 21 characters or more are refused, while exactly 20 is accepted.
				if (value.Length > 20)
					throw new ArgumentOutOfRangeException("value", value, LocalizedStrings.Str2737);

				_comment = value;
			}
		}
	
		/// <summary>
		/// Дата исполнения поручения.
		/// </summary>
		public string ExpiryDate { get; set; }

		/// <summary>
		/// Код брокера.
		/// </summary>
		public string BrokerCode { get; set; }

		/// <summary>
		/// Код брокера, для которого производится перевод.
		/// </summary>
		public string BrokerToCode { get; set; }


		public int Hedge { get; set; }

		public int Trust { get; set; }

		
		/// <summary>
		/// Ставка или цена.
		/// </summary>
		public string RatePrice { get; set; }

		/// <summary>
		/// Режим РЕПО.
		/// </summary>
		public int RepoMode { get; set; }


		/// <summary>
		/// Режим фильтра по лимиту.
		/// </summary>
		public int LimitMode { get; set; }

		/// <summary>
		/// Количество заявок.
		/// </summary>
		public int OrderCount { get; private set; }

		internal void SetOrderCount(int orderCount)
		{
			OrderCount = orderCount;
		}


		/// <summary>
		/// Текст результата обработки транзакции.
		/// </summary>
		public string ResultText { get; private set; }

		internal void SetResultText(string resultText)
		{
			ResultText = resultText;
		}

		
		/// <summary>
		/// Признак отключения проверки достаточности средств.
		/// </summary>
		public int DontCheckMoney { get; set; }

		/// <summary>
		/// Код изменяемого лимита.
		/// </summary>
		public string Code { get; set; }

		/// <summary>
		/// Код VCB.
		/// </summary>
		public string CodeVcb { get; set; }

		/// <summary>
		/// Режим.
		/// </summary>
		public int Mode { get; set; }

		/// <summary>
		/// Коэфициент ГО.
		/// </summary>
		public string CoeffGo { get; set; }

		/// <summary>
		/// Лимит на продажу базового актива.
		/// </summary>
		public string LimitSpot { get; set; }

		/// <summary>
		/// Лимит по денежным средствам.
		/// </summary>
		public string LimitMoney { get; set; }

		/// <summary>
		/// Лимит по залогу.
		/// </summary>
		public string LimitPledge { get; set; }

		/// <summary>
		/// Лимит на покупку базового актива.
		/// </summary>
		public string LimitSpotBuy { get; set; }

		/// <summary>
		/// Признак автоматического обновления лимита на базовый актив.
		/// </summary>
		public int IsAutoUpdateSpotLimit { get; set; }

		/// <summary>
		/// Новое значение состояния лимита.
		/// </summary>
		public int State { get; set; }

		/// <summary>
		/// Маска состояния лимита.
		/// </summary>
		public int StateMask { get; set; }

		/// <summary>
		/// Признак автоматического обновления лимита.
		/// </summary>
		public int IsAutoUpdateLimit { get; set; }

		/// <summary>
		/// Признак отсутствия скидки для фьючерса.
		/// </summary>
		public int NoFutDiscount { get; set; }

		/// <summary>
		/// Коэффициент ликвидности.
		/// </summary>
		public string CoeffLiquidity { get; set; }


		/// <summary>
		/// Идентификатор бумаги.
		/// </summary>
		public int IsinId { get; set; }

		/// <summary>
		/// Код, с которого производится перевод.
		/// </summary>
		public string CodeFrom { get; set; }

		/// <summary>
		/// Код, на который производится перевод.
		/// </summary>
		public string CodeTo { get; set; }


		/// <summary>
		/// Сумма переводимых средств.
		/// </summary>
		public string AmountMoney { get; set; }

		/// <summary>
		/// Сумма переводимого залога.
		/// </summary>
		public string AmountPledge { get; set; }
	}

	/// <summary>
	/// Фабрика транзакций <see cref="Transaction"/>.
	/// </summary>
	public class TransactionFactory
	{
		private readonly IdGenerator _idGenerator;
		private string _brokerCode;

		internal TransactionFactory(IdGenerator idGenerator)
		{
			// The generator is required because CreateTransaction draws an id from it whenever the
			// caller passes none.
			if (idGenerator == null)
				throw new ArgumentNullException("idGenerator");

			_idGenerator = idGenerator;
		}

		/// <summary>
		/// Код брокера.
		/// </summary>
		public string BrokerCode
		{
			get { return _brokerCode; }
			// This code is used only when a call supplies no broker code of its own. Changing it
			// affects transactions created afterwards, not ones already built.
			set { _brokerCode = value; }
		}

		/// <summary>
		/// Создать транзакцию <see cref="Transaction"/> на основе сообщения <paramref name="message"/>.
		/// </summary>
		/// <param name="message">Сообщение для регистрации заявки.</param>
		/// <returns>Транзакция.</returns>
		public Transaction CreateRegister(OrderRegisterMessage message)
		{
			if (message == null)
				throw new ArgumentNullException("message");

			// Only SecurityTypes.Option gets the option transaction name, and every other type
			// falls back to the futures name. The cancel, group cancel and replace factories below
			// follow the same rule.
			var name = message.SecurityType == SecurityTypes.Option ? "RegisterOptionOrderSync" : "RegisterOrderSync";
			return CreateTransaction(name, message.TransactionId, message, message.BrokerCode);
		}

		/// <summary>
		/// Создать транзакцию <see cref="Transaction"/> на основе сообщения <paramref name="message"/>.
		/// </summary>
		/// <param name="message">Сообщение для отмены заявки.</param>
		/// <returns>Транзакция.</returns>
		public Transaction CreateCancel(OrderCancelMessage message)
		{
			if (message == null)
				throw new ArgumentNullException("message");

			var name = message.SecurityType == SecurityTypes.Option ? "DeleteOptionOrderSync" : "DeleteOrderSync";
			return CreateTransaction(name, message.TransactionId, message, message.BrokerCode);
		}

		/// <summary>
		/// Создать транзакцию <see cref="Transaction"/> на основе сообщения <paramref name="message"/>.
		/// </summary>
		/// <param name="message">Сообщение для отмены пачки заявок.</param>
		/// <returns>Транзакция.</returns>
		public Transaction CreateCancelGroup(OrderGroupCancelMessage message)
		{
			if (message == null)
				throw new ArgumentNullException("message");

			var name = message.SecurityType == SecurityTypes.Option ? "DeleteOptionOrderGroupSync" : "DeleteOrderGroupSync";
			return CreateTransaction(name, message.TransactionId, message, message.BrokerCode);
		}

		/// <summary>
		/// Создать транзакцию <see cref="Transaction"/> на основе сообщения <paramref name="message"/>.
		/// </summary>
		/// <param name="message">Сообщение для перерегистрации заявки.</param>
		/// <returns>Транзакция.</returns>
		public Transaction CreateReRegister(OrderReplaceMessage message)
		{
			if (message == null)
				throw new ArgumentNullException("message");

			var name = message.SecurityType == SecurityTypes.Option ? "ReplaceOptionOrderSync" : "ReplaceOrderSync";
			return CreateTransaction(name, message.TransactionId, message, message.BrokerCode);
		}

		/// <summary>
		/// Создать транзакцию <see cref="Transaction"/> на основе сообщения <paramref name="message"/>.
		/// </summary>
		/// <param name="message">Сообщение для перерегистрации заявки.</param>
		/// <returns>Транзакция.</returns>
		public Transaction CreateReRegisterPair(OrderPairReplaceMessage message)
		{
			if (message == null)
				throw new ArgumentNullException("message");

			// A pair replace is named and numbered from Message1 only. Its security type picks the
			// option or futures name, and its TransactionId and BrokerCode serve for the whole
			// pair.
			var name = message.Message1.SecurityType == SecurityTypes.Option ? "ReplaceOptionOrderSync" : "ReplaceOrderSync";
			return CreateTransaction(name, message.Message1.TransactionId, message, message.Message1.BrokerCode);
		}

		/// <summary>
		/// Создать транзакцию изменения денежного лимита.
		/// </summary>
		/// <returns>Транзакция.</returns>
		public Transaction CreateChangeMoneyLimit()
		{
			return CreateTransaction("FutAddLimit");
		}

		/// <summary>
		/// Создать транзакцию установки денежного лимита.
		/// </summary>
		/// <returns>Транзакция.</returns>
		public Transaction CreateSetMoneyLimit()
		{
			return CreateTransaction("FutAddLimit");
		}

		/// <summary>
		/// Создать транзакцию изменения даты исполнения.
		/// </summary>
		/// <returns>Транзакция.</returns>
		public Transaction CreateChangeExpiration()
		{
			return CreateTransaction("FutLimitOrderExpDate");
		}

		/// <summary>
		/// Создать транзакцию изменения лимита по базовому активу.
		/// </summary>
		/// <returns>Транзакция.</returns>
		public Transaction CreateChangeBaseAssetLimit()
		{
			return CreateTransaction("FutAddKoeffLiquid");
		}

		/// <summary>
		/// Создать транзакцию изменения лимита.
		/// </summary>
		/// <param name="securityType">Тип инструмента.</param>
		/// <returns>Транзакция.</returns>
		public Transaction CreateChangeLimit(SecurityTypes securityType)
		{
			// Every type other than Option maps to FutAddLimit, the same name CreateSetMoneyLimit
			// uses.
			return CreateTransaction(securityType == SecurityTypes.Option ? "OptMoneyChange" : "FutAddLimit");
		}

		/// <summary>
		/// Создать транзакцию перевода позиции.
		/// </summary>
		/// <param name="securityType">Тип инструмента.</param>
		/// <returns>Транзакция.</returns>
		public Transaction CreateTransferPosition(SecurityTypes securityType)
		{
			// Any type other than Option, not only futures, gets the futures transfer name.
			return CreateTransaction(securityType == SecurityTypes.Option ? "OptClientTransfer" : "FutClientTransfer");
		}

		/// <summary>
		/// Создать транзакцию изменения центрального страйка.
		/// </summary>
		/// <returns>Транзакция.</returns>
		public Transaction CreateCentralStrike()
		{
			return CreateTransaction("ChangeCurrPrice");
		}

		/// <summary>
		/// Создать транзакцию <see cref="Transaction"/> с именем <paramref name="messageName"/>.
		/// </summary>
		/// <param name="messageName">Имя торговой транзакции.</param>
		/// <param name="transactionId">Идентификатор транзакции.</param>
		/// <param name="message">Исходное сообщение.</param>
		/// <param name="brokerCode">Код брокера.</param>
		/// <returns>Транзакция.</returns>
		public Transaction CreateTransaction(string messageName, long? transactionId = null, Message message = null, string brokerCode = null)
		{
			// With no transactionId, a fresh id comes from the shared generator. Transaction.Id is
			// an int, so the long is narrowed here. In the default unchecked context an id above
			// int.MaxValue wraps instead of throwing: 2147483648 becomes -2147483648. The
			// transaction keeps the result of message.Clone(), not the caller's instance.
			var transaction = new Transaction((int)(transactionId ?? _idGenerator.GetNextId()), messageName, message == null ? null : (Message)message.Clone());

			// A broker code carried by the message wins over the factory-wide BrokerCode. If the
			// resulting code is empty, transaction.BrokerCode is left unset.
			brokerCode = brokerCode ?? BrokerCode;
			if (!brokerCode.IsEmpty())
				transaction.BrokerCode = brokerCode;

			return transaction;
		}
	}
}
