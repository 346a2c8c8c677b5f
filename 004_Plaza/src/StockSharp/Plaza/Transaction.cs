namespace StockSharp.Plaza
{
	using System;
	using System.Linq;

	using Ecng.Common;

	using StockSharp.Algo;
	using StockSharp.BusinessEntities;

	/// <summary>
	/// Торговая транзакция для транзакционной системы PLAZA.
	/// </summary>
	public class Transaction
	{
		private IGatewayMessage _banner;
		private Order[] _orders;
		private string _message;
		private long _id;
		private Transaction _replyTransaction;
		private Transaction _originTransaction;
		private PlazaException _errorInfo;

		/// <summary>
		/// Builds the reply to a request. The request must not already have a reply, and once this
		/// runs it points back to the new reply.
		/// </summary>
		internal Transaction(Transaction request, IGatewayMessage banner)
		{
			if (request == null)
				throw new ArgumentNullException("request");

			if (banner == null)
				throw new ArgumentNullException("banner");

			// A request that already has a reply would end up with two, and the first would lose
			// its link back to the origin.
			if (request.IsReply)
				throw new ArgumentException("В качестве запроса передана транзакция с типом ответа {0}.".Put(request.Id));

			// Linking the reply before the other fields are set means the request's IsReply is
			// already true while this constructor is still running.
			request.ReplyTransaction = this;

			_banner = banner;
			OriginTransaction = request;

			// The reply shares the request's orders array and message type, but its Id keeps the
			// default of zero.
			Orders = request.Orders;
			Message = request.Message;
		}

		/// <summary>
		/// Builds an outgoing request around a raw gateway message. The orders array can be empty,
		/// for example for limit transactions.
		/// </summary>
		internal Transaction(IGatewayMessage banner, string message, long id, params Order[] orders)
		{
			if (banner == null)
				throw new ArgumentNullException("banner");

			_banner = banner;

			Orders = orders;
			Message = message;
			Id = id;
		}

		internal IGatewayMessage GetRawTransaction()
		{
			return _banner;
		}

		/// <summary>
		/// Заявки, к которым относится данная транзакция.
		/// </summary>
		public Order[] Orders
		{
			get { return _orders; }
			private set { _orders = value; }
		}

		/// <summary>
		/// Тип транзакции.
		/// </summary>
		public string Message
		{
			get { return _message; }
			private set { _message = value; }
		}

		/// <summary>
		/// Внутренний номер транзакции.
		/// </summary>
		public long Id
		{
			get { return _id; }
			private set { _id = value; }
		}

		/// <summary>
		/// Связана ли транзакция с ответом сервера.
		/// </summary>
		public bool IsReply
		{
			// A transaction counts as answered as soon as its reply has been linked to it, not
			// when the server's reply fields are read.
			get { return ReplyTransaction != null; }
		}

		/// <summary>
		/// Ответная транзакция от сервера.
		/// </summary>
		public Transaction ReplyTransaction
		{
			get { return _replyTransaction; }
			private set
			{
				_replyTransaction = value;
			}
		}

		/// <summary>
		/// Исходная транзакция.
		/// </summary>
		public Transaction OriginTransaction
		{
			get { return _originTransaction; }
			private set
			{
				_originTransaction = value;
			}
		}

		/// <summary>
		/// Ошибки, пришедшие от сервера.
		/// </summary>
		public PlazaException ErrorInfo
		{
			get { return _errorInfo; }
		}

		internal void SetErrorInfo(PlazaException error)
		{
			_errorInfo = error;
		}

		/// <summary>
		/// Guards every field setter, so a field can only be written to the message types that
		/// carry it. Any other type is rejected before the raw message is touched.
		/// </summary>
		private void CheckMsgType(string[] types)
		{
			if (types == null)
				throw new ArgumentNullException("types");

			if (!types.Contains(Message))
				throw new NotSupportedException("Транзакция имеет тип {0}.".Put(Message));
		}

		/// <summary>
		/// Zero and negative ids are rejected, so a transaction or order number is always at least
		/// 1.
		/// </summary>
		private static void CheckId(long id)
		{
			if (id <= 0)
				throw new ArgumentOutOfRangeException("id", id, "Почему-то калька не для строки...");
		}

		/// <summary>
		/// Установка направления выставляемой заявки.
		/// </summary>
		/// <param name="direction">Направление выставляемой заявки. 
		/// <see cref="OrderDirections.Buy"/> - покупка, 
		/// <see cref="OrderDirections.Sell"/> - продажа, 
		/// <see langword="null"/> - без направления.
		/// </param>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction SetDirection(OrderDirections? direction)
		{
			CheckMsgType(new[] {
				MessageTypes.OrderRegister,
				MessageTypes.RepoOrders,
				MessageTypes.OrderCancelGroup,
				MessageTypes.OrderCancelMulti,
			});

			// A register or group cancel names a single side and has no way to say "none". The
			// cancel-by-filter types use their first side field and encode "both sides" as 3.
			string key;
			int value;

			switch (Message)
			{
				case MessageTypes.OrderRegister:
				case MessageTypes.OrderCancelGroup:

					if (direction == null)
						throw new ArgumentNullException("direction");

					key = PlazaInfo.BrokerDirectionFieldName;
					// Any value other than Buy is written as 2, so Buy maps to 1 and Sell maps to
					// 2.
					value = direction.Value == OrderDirections.Buy ? 1 : 2;

					break;

				case MessageTypes.RepoOrders:
				case MessageTypes.OrderCancelMulti:

					key = PlazaInfo.FirstBrokerDirectionFieldName;

					if (direction == null)
						value = 3;
					else
						value = direction.Value == OrderDirections.Buy ? 1 : 2;

					break;

				default:
					throw new ArgumentOutOfRangeException();
			}

			return SetField(key, value);
		}

		/// <summary>
		/// Установка инструмента.
		/// </summary>
		/// <param name="security">Инструмент.</param>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction SetSecurity(Security security)
		{
			if (security == null)
				throw new ArgumentNullException("security");

			CheckMsgType(new[] {
				MessageTypes.OrderRegister,
				MessageTypes.RepoOrders,
				MessageTypes.OrderCancelGroup,
				MessageTypes.OrderCancelMulti
			});

			// The instrument is sent by its short name, not by its full code.
			return SetField(PlazaInfo.InstrumentFieldName, security.ShortName);
		}

		/// <summary>
		/// Установка цены выставляемой заявки.
		/// </summary>
		/// <param name="price">Цена выставляемой заявки.</param>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction SetPrice(decimal price)
		{
			CheckMsgType(new[] { MessageTypes.OrderRegister, MessageTypes.OrderCancelGroup });
			// Prices are written as padded strings rather than decimals, so the field receives
			// text.
			return SetField(PlazaInfo.PriceFieldName, ConversionExtensions.ToPaddedString(price));
		}

		/// <summary>
		/// Установка цены первой отменяемой заявки.
		/// </summary>
		/// <param name="price">Цена выставляемой заявки. </param>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction SetFirstPrice(decimal price)
		{
			CheckMsgType(new[] { MessageTypes.OrderReRegister, MessageTypes.OrderMulti });
			return SetField(PlazaInfo.FirstPriceFieldName, ConversionExtensions.ToPaddedString(price));
		}

		/// <summary>
		/// Установка цены второй отменяемой заявки.
		/// </summary>
		/// <param name="price">Цена выставляемой заявки. </param>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction SetSecondPrice(decimal price)
		{
			CheckMsgType(new[] { MessageTypes.OrderReRegister, MessageTypes.OrderMulti });
			return SetField(PlazaInfo.SecondPriceFieldName, ConversionExtensions.ToPaddedString(price));
		}

		/// <summary>
		/// Установка количества лотов выставляемой заявки.
		/// </summary>
		/// <param name="volume">Количество лотов выставляемой заявки. </param>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction SetVolume(int volume)
		{
			CheckMsgType(new[] { MessageTypes.OrderRegister, MessageTypes.OrderCancelGroup });
			return SetField(PlazaInfo.VolumeFieldName, volume);
		}

		/// <summary>
		/// Установка количества лотов первой отменяемой заявки.
		/// </summary>
		/// <param name="volume">Количество лотов первой отменяемой заявки. </param>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction SetFirstVolume(int volume)
		{
			CheckMsgType(new[] { MessageTypes.OrderReRegister, MessageTypes.OrderMulti });
			return SetField(PlazaInfo.FirstVolumeFieldName, volume);
		}

		/// <summary>
		/// Установка количества лотов второй отменяемой заявки.
		/// </summary>
		/// <param name="volume">Количество лотов второй отменяемой заявки. </param>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction SetSecondVolume(int volume)
		{
			CheckMsgType(new[] { MessageTypes.OrderReRegister, MessageTypes.OrderMulti });
			return SetField(PlazaInfo.SecondVolumeFieldName, volume);
		}

		/// <summary>
		/// Установить признак проверки на превышения лимита выставляемой заявкой.
		/// </summary>
		/// <param name="isCheck">Признак проверки.</param>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction SetCheckLimit(bool isCheck)
		{
			CheckMsgType(new[] {
				MessageTypes.OrderRegister,
				MessageTypes.OrderCancelGroup,
				MessageTypes.OrderReRegister,
				MessageTypes.OrderMulti
			});

			// The flag is inverted on the wire: when checking is on, 0 is sent, and when it is
			// off, 1 is sent.
			return SetField(PlazaInfo.CheckModeFieldName, isCheck ? 0 : 1);
		}

		/// <summary>
		/// Установка номера отменяемой заявки.
		/// </summary>
		/// <param name="id">Номер отменяемой заявки. </param>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction SetOrderId(long id)
		{
			// The id is checked before the message type, so a bad id is reported as out of range
			// even when the type is also wrong.
			CheckId(id);
			CheckMsgType(new[] { MessageTypes.OrderCancel, MessageTypes.OrderReRegisterMulti });
			return SetField(PlazaInfo.OrderIdFieldName, id);
		}

		/// <summary>
		/// Установка номера первой отменяемой заявки.
		/// </summary>
		/// <param name="id">Внутренний номер первой отменяемой заявки. </param>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction SetFirstOrderId(long id)
		{
			CheckId(id);
			CheckMsgType(new[] { MessageTypes.OrderReRegister, MessageTypes.OrderMulti });
			return SetField(PlazaInfo.FirstOrderIdFieldName, id);
		}

		/// <summary>
		/// Установка номера второй отменяемой заявки.
		/// </summary>
		/// <param name="id">Внутренний номер второй отменяемой заявки. </param>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction SetSecondOrderId(long id)
		{
			CheckId(id);
			CheckMsgType(new[] { MessageTypes.OrderReRegister, MessageTypes.OrderMulti });
			return SetField(PlazaInfo.SecondOrderIdFieldName, id);
		}

		/// <summary>
		/// Установка внутреннего номера транзакции клиентского места.
		/// </summary>
		/// <param name="id">Внутренний номер транзакции клиентского места.</param>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction SetTransactionId(long id)
		{
			CheckId(id);

			CheckMsgType(new[] {
				MessageTypes.OrderRegister,
				MessageTypes.OrderCancelGroup,
				MessageTypes.RepoOrders,
				MessageTypes.OrderCancelMulti,
			});

			// The transaction id field takes an int, so a long id is narrowed with an unchecked
			// cast. An id above int.MaxValue wraps around, for example 2147483648 becomes
			// -2147483648.
			return SetField(PlazaInfo.TransactionIdFieldName, (int)id);
		}

		/// <summary>
		/// Установить внутренний номер первой транзакции клиентского места.
		/// </summary>
		/// <param name="id">Внутренний номер первой транзакции клиентского места.</param>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction SetFirstTransactionId(long id)
		{
			CheckId(id);
			CheckMsgType(new[] { MessageTypes.OrderReRegister, MessageTypes.OrderMulti });
			return SetField(PlazaInfo.FirstTransactionIdFieldName, (int)id);
		}

		/// <summary>
		/// Установить внутренний номер второй транзакции клиентского места.
		/// </summary>
		/// <param name="id">Внутренний номер второй транзакции клиентского места.</param>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction SetSecondTransactionId(long id)
		{
			CheckId(id);
			CheckMsgType(new[] { MessageTypes.OrderReRegister, MessageTypes.OrderMulti });
			return SetField(PlazaInfo.SecondTransactionIdFieldName, (int)id);
		}

		/// <summary>
		/// Установка клиентского кода, для которого регистрируется заявка.
		/// </summary>
		/// <param name="code">Клиентский код.</param>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction SetClientCode(string code)
		{
			// An empty string is rejected just like null, and both are reported as a null
			// argument.
			if (code.IsEmpty())
				throw new ArgumentNullException("code");

			CheckMsgType(new[] {
				MessageTypes.OrderRegister,
				MessageTypes.OrderCancelGroup,
				MessageTypes.RepoOrders,
				MessageTypes.OrderCancelMulti,
				MessageTypes.BaseAssetLimit,
				MessageTypes.MultiCurrencyLimit
			});

			// The register and group-cancel types use the order's client code field, while every
			// other allowed type uses the general client code field.
			return SetField(
				Message == MessageTypes.OrderRegister || Message == MessageTypes.OrderCancelGroup
					? PlazaInfo.OrderClientCodeFieldName
					: PlazaInfo.ClientCodeFieldName, code);
		}

		/// <summary>
		/// Установка режима перемещения заявки.
		/// </summary>
		/// <param name="changeVolume">Изменения количества при перемещении заявки.</param>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction SetMoveMode(bool changeVolume)
		{
			CheckMsgType(new[] { MessageTypes.OrderReRegister, MessageTypes.OrderMulti });
			// This flag is inverted too: a volume change sends 0, and no volume change sends 1.
			return SetField(PlazaInfo.IsAutoVolumeFieldName, changeVolume ? 0 : 1);
		}

		/// <summary>
		/// Установка условия исполнения выставляемой заявки.
		/// </summary>
		/// <param name="condition">Описывает условия исполнения заявки.</param>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction SetExecutionCondition(OrderExecutionConditions condition)
		{
			CheckMsgType(new[] { MessageTypes.OrderRegister, MessageTypes.OrderCancelGroup });
			
			int value;

			// The wire codes do not follow the enum's order: queue is 1, cancel balance is 2, and
			// match-or-cancel is 3.
			switch (condition)
			{
				case OrderExecutionConditions.PutInQueue:
					value = 1;
					break;
				case OrderExecutionConditions.MatchOrCancel:
					value = 3;
					break;
				case OrderExecutionConditions.CancelBalance:
					value = 2;
					break;

				default:
					throw new ArgumentOutOfRangeException("condition");
			}

			return SetField(PlazaInfo.ExecutionConditionFieldName, value);
		}

		/// <summary>
		/// Установка типа заявки.
		/// </summary>
		/// <param name="isUsual">Обычная(лучшим выполнением) или лимитированная(маркет выполнением).
		/// <see langword="true"/> - лучшим выполнением. Если заявка маркетная, но исполняется не полностью, то остаток будет снят.
		/// <see langword="false"/> - маркет выполнением. Сработает как лимитированная.
		/// <see langword="null"/> - лимитированная есть заявка.</param>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction SetOrderType(bool? isUsual)
		{
			CheckMsgType(new[] { MessageTypes.RepoOrders, MessageTypes.OrderCancelMulti });

			// null is sent as 2, true as 0 and false as 1.
			return SetField(PlazaInfo.OrderCancelTypeFieldName, isUsual == null ? 2 : ((bool)isUsual ? 0 : 1));
		}

		/// <summary>
		/// Установка комментария торговой транзакции, не более 20 символов.
		/// </summary>
		/// <param name="comment">Комментарий транзакции.</param>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction SetComment(string comment)
		{
			if (comment.IsEmpty())
				throw new ArgumentNullException("comment");

			// Twenty characters is the most allowed, so a 21-character comment is rejected before
			// the message type is checked.
			if (comment.Length > 20)
				throw new ArgumentOutOfRangeException("comment", comment, "длина комментария должна быть не более 20 символов");

			CheckMsgType(new[] { MessageTypes.OrderRegister, MessageTypes.OrderCancelGroup });
			return SetField(PlazaInfo.CommentFieldName, comment);
		}

		/// <summary>
		/// Установка даты окончания действия заявки.
		/// </summary>
		/// <param name="expiryDate">Дата окончания действия заявки.	</param>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction SetExpiryDate(DateTime expiryDate)
		{
			CheckMsgType(new[] { MessageTypes.OrderRegister, MessageTypes.OrderCancelGroup });
			return SetField(PlazaInfo.DateFieldName, ConversionExtensions.ToTimestampString(expiryDate));
		}

		/// <summary>
		/// Получить возвращенную сервером идентификатор заявки подтверждения приема транзакции.
		/// </summary>
		/// <returns>Идентификатор зарегистрированной заявки.</returns>
		public long GetOrderId()
		{
			return (long)GetField(PlazaInfo.OrderIdFieldName);
		}

		/// <summary>
		/// Получить сообщение сервера.
		/// </summary>
		/// <returns>Сообщение сервера.</returns>
		public string GetMessage()
		{
			return (string)(GetField(PlazaInfo.SystemMessageFieldName));
		}

		/// <summary>
		/// Получить код ответа сервера на tr2out.
		/// </summary>
		/// <returns>Код ответа.</returns>
		public int GetReplyCode()
		{
			return (int)(GetField(PlazaInfo.ReplyCodeFieldName));
		}

		/// <summary>
		/// Получить код ошибки сервера tr2out.
		/// </summary>
		/// <returns>Код ошибки.</returns>
		public int GetErrorCode()
		{
			return (int)(GetField(PlazaInfo.ErrorCodeFieldName));
		}

		/// <summary>
		/// Получить идентификатор первой заявки подтверждения приема транзакции tr2out.
		/// </summary>
		/// <returns>Идентификатор первой зарегистрированной заявки.</returns>
		public long GetFirstOrderId()
		{
			return (long)GetField(PlazaInfo.FirstOrderIdFieldName);
		}

		/// <summary>
		/// Получить идентификатор второй заявки подтверждения приема транзакции tr2out.
		/// </summary>
		/// <returns>Идентификатор второй зарегистрированной заявки.</returns>
		public long GetSecondOrderId()
		{
			return (long)GetField(PlazaInfo.SecondOrderIdFieldName);
		}

		/// <summary>
		/// Получить количество лотов из tradeout2.
		/// </summary>
		/// <returns>Количество лотов.</returns>
		public int GetVolume()
		{
			return (int)GetField(PlazaInfo.VolumeFieldName);
		}

		/// <summary>
		/// Получить количество удалённых заявок из tr2out.
		/// </summary>
		/// <returns>Количество удалённых заявок.</returns>
		public int GetOrderCount()
		{
			return (int)(GetField(PlazaInfo.OrderCountFieldName));
		}

		/// <summary>
		/// Установить категорию транзакции.
		/// </summary>
		/// <param name="category">Категория транзакции.</param>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction SetCategory(string category)
		{
			// Category, address and message type are not checked against the message type, because
			// every transaction created by the factory sets them.
			return SetField(PlazaInfo.TransactionCategoryFieldName, category);
		}

		/// <summary>
		/// Получить категорию транзакции.
		/// </summary>
		/// <returns>Категория транзакции.</returns>
		public string GetCategory()
		{
			return (string)GetField(PlazaInfo.TransactionCategoryFieldName);
		}

		/// <summary>
		/// Указать адрес источника транзакции.
		/// </summary>
		/// <param name="address">Адрес источника транзакции.</param>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction SetAddress(string address)
		{
			GetRawTransaction().SetTypeName(address);
			return this;
		}

		/// <summary>
		/// Получить адрес источника транзакции.
		/// </summary>
		/// <returns>Адрес источника транзакции.</returns>
		public string GetAddress()
		{
			return GetRawTransaction().GetTypeName();
		}

		/// <summary>
		/// Установить тип сообщения транзакции.
		/// </summary>
		/// <param name="type">Тип сообщения транзакции.</param>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction SetMsgType(int type)
		{
			return SetField(PlazaInfo.TransactionTypeFieldName, type);
		}

		/// <summary>
		/// Получить тип сообщения транзакции.
		/// </summary>
		/// <returns>Тип сообщения транзакции.</returns>
		public int GetMsgType()
		{
			return (int)GetField(PlazaInfo.TransactionTypeFieldName);
		}

		/// <summary>
		/// Установить код брокера, будет присвоен заявкам.
		/// </summary>
		/// <param name="brokerToCode">Код брокера, будет присвоен заявкам.</param>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction SetBrokerToCode(string brokerToCode)
		{
			CheckMsgType(new[] { MessageTypes.OrderRegister, MessageTypes.OrderCancelGroup });
			return SetField(PlazaInfo.BrokerToCodeFieldName, brokerToCode);
		}

		/// <summary>
		/// Установить признак хеджируемой заявки.
		/// </summary>
		/// <param name="isHedge">Признак хеджируемой заявки.</param>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction SetHedge(bool isHedge)
		{
			CheckMsgType(new[] { MessageTypes.OrderRegister, MessageTypes.OrderCancelGroup });
			return SetField(PlazaInfo.HedgeFlagFieldName, isHedge ? 1 : 0);
		}

		/// <summary>
		/// Установить признак активности заявки.
		/// </summary>
		/// <param name="isTrust">Признак активности заявки.</param>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction SetTrust(bool isTrust)
		{
			CheckMsgType(new[] { MessageTypes.OrderRegister, MessageTypes.OrderCancelGroup });
			return SetField(PlazaInfo.TrustFlagFieldName, isTrust ? 1 : 0);
		}

		/// <summary>
		/// Установить цену для - за 1 ценную бумагу.
		/// </summary>
		/// <param name="ratePrice">Цена для - за 1 ценную бумагу.</param>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction SetRatePrice(decimal ratePrice)
		{
			CheckMsgType(new[] { MessageTypes.OrderRegister, MessageTypes.OrderCancelGroup });
			return SetField(PlazaInfo.RatePriceFieldName, ConversionExtensions.ToPaddedString(ratePrice));
		}

		/// <summary>
		/// Установить признак РЕПО.
		/// </summary>
		/// <param name="isRepo">Признак рассчета для РЕПО.</param>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction SetRepoMode(bool isRepo)
		{
			CheckMsgType(new[] { MessageTypes.OrderRegister, MessageTypes.OrderCancelGroup });
			// Repo is written as 1 and non-repo as 2, not as the 0/1 pair used by the hedge and
			// trust flags.
			return SetField(PlazaInfo.IsRepoMode, isRepo ? 1 : 2);
		}

		/// <summary>
		/// Установить режим обработки транзакции.
		/// </summary>
		/// <param name="mode">Режим обработки транзакции.</param>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction SetMode(int mode)
		{
			CheckMsgType(new[] {
				MessageTypes.BaseAssetLimit,
				MessageTypes.MultiCurrencyLimit,
				MessageTypes.SetLimit,
				MessageTypes.MoneyManagment,
				MessageTypes.CommonLimit,
				MessageTypes.ExpirationChange,
			});

			return SetField(PlazaInfo.TransactionModeFieldName, mode);
		}

		/// <summary>
		/// Установить поле транзакции.
		/// </summary>
		/// <param name="name">Имя поля.</param>
		/// <param name="value">Значение поля.</param>
		/// <returns>Торговая транзакция, реализующий фасад взаимодействия с транзакционной системой PLAZA.</returns>
		public Transaction SetField(string name, object value)
		{
			if (name.IsEmpty())
				throw new ArgumentNullException("name");

			// A null value is rejected here, so any optional field must be left unset rather than
			// cleared with null.
			if (value == null)
				throw new ArgumentNullException("value");

			GetRawTransaction().SetField(name, value);
			return this;
		}

		/// <summary>
		/// Получить значение поля транзакции.
		/// </summary>
		/// <param name="name">Имя поля.</param>
		/// <returns>Значение поля.</returns>
		public object GetField(string name)
		{
			if (name.IsEmpty())
				throw new ArgumentNullException("name");

			return GetRawTransaction().GetField(name);
		}

		/// <summary>
		/// A register, group cancel, cancel, or multi re-register must carry exactly one order. A
		/// move carries 2 orders, or 4 for a paired move, and the group cancels accept any count,
		/// including none.
		/// </summary>
		internal void ValidateOrdersCount()
		{
			bool isValid;

			switch (Message)
			{
				case MessageTypes.OrderRegister:
				case MessageTypes.OrderCancelGroup:
				case MessageTypes.OrderCancel:
				case MessageTypes.OrderReRegisterMulti:
					isValid = Orders.Length == 1;
					break;

				case MessageTypes.OrderReRegister:
				case MessageTypes.OrderMulti:
					isValid = Orders.Length == 2 || Orders.Length == 4;
					break;

				case MessageTypes.RepoOrders:
				case MessageTypes.OrderCancelMulti:
					isValid = true;
					break;

				default:
					// Limit, commit and rollback types have no rule here, so calling this on them
					// throws.
					throw new ArgumentOutOfRangeException();
			}

			if (!isValid)
				throw new InvalidOperationException("Кол-во заявок {0} для транзакции {1} не валидно.".Put(Orders.Length, Message));
		}
	}
}
