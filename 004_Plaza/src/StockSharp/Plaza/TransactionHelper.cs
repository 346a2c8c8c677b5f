namespace StockSharp.Plaza
{
	using System;
	using System.Globalization;

	using StockSharp.Messages;
	using StockSharp.Plaza.Properties;

	using Ecng.Common;

	/// <summary>
	/// Transactional message utility class.
	/// </summary>
	public static class TransactionHelper
	{
		/// <summary>
		/// Formats with at most 9 decimals (rounded), always with '.' regardless of culture, then
		/// left-pads with zeros to 16 characters. For example, 1234.5 becomes "00000000001234.5".
		/// Longer results are not truncated.
		/// </summary>
		private static string ToPaddedPrice(this decimal number)
		{
			return number.ToString(@"0.#########", CultureInfo.InvariantCulture).PadLeft(16, '0');
		}

		/// <summary>
		/// Two-digit day and month and four-digit year, separated by dots. The time of day is
		/// dropped.
		/// </summary>
		private static string ToTransactionString(this DateTime time)
		{
			return time.ToString(@"dd.MM.yyyy");
		}

		/// <summary>
		/// Keeps only the last three characters: "ABC1234" gives "234". A value shorter than three
		/// characters makes Substring throw ArgumentOutOfRangeException.
		/// </summary>
		private static string ToClientCode(this string value)
		{
			if (value == null)
				throw new ArgumentNullException("value");

			return value.Substring(value.Length - 3);
		}

		/// <summary>
		/// To set the transaction side. 
		/// </summary>
		/// <param name="transaction">Transaction.</param>
		/// <param name="side">Order side.</param>
		/// <returns>Transaction.</returns>
		public static Transaction SetSide(this Transaction transaction, Sides? side)
		{
			// The direction codes depend on the transaction kind. Any other kind is rejected.
			switch (transaction.Name)
			{
				case TransactionNames.Simple:
				case TransactionNames.JustOne:
					// New orders must have a side. Buy maps to 1 and any other side to 2.
					if (side == null)
						throw new ArgumentNullException("side");

					transaction.Direction = (side == Sides.Buy) ? 1 : 2;
					break;

				case TransactionNames.ReplaceSingle:
				case TransactionNames.Replace:
					// For replacements a missing side is allowed and is sent as 3.
					transaction.Direction = (side == null) ? 3 : ((side == Sides.Buy) ? 1 : 2);
					break;

				default:
					throw new ArgumentOutOfRangeException();
			}

			return transaction;
		}

		/// <summary>
		/// To determine the transaction price. 
		/// </summary>
		/// <param name="transaction">Transaction.</param>
		/// <param name="price">Order price.</param>
		/// <returns>Transaction.</returns>
		public static Transaction SetPrice(this Transaction transaction, decimal price)
		{
			transaction.Price = price.ToPaddedPrice();
			return transaction;
		}

		/// <summary>
		/// To determine the transaction's first price.
		/// </summary>
		/// <param name="transaction">Transaction.</param>
		/// <param name="price">Order price.</param>
		/// <returns>Transaction.</returns>
		public static Transaction SetFirstPrice(this Transaction transaction, decimal price)
		{
			transaction.FirstPrice = price.ToPaddedPrice();
			return transaction;
		}

		/// <summary>
		/// To determine the transaction's second price.
		/// </summary>
		/// <param name="transaction">Transaction.</param>
		/// <param name="price">Order price.</param>
		/// <returns>Transaction.</returns>
		public static Transaction SetSecondPrice(this Transaction transaction, decimal price)
		{
			transaction.SecondPrice = price.ToPaddedPrice();
			return transaction;
		}

		/// <summary>
		/// To set the transaction quantity.
		/// </summary>
		/// <param name="transaction">Transaction.</param>
		/// <param name="volume">The trade volume.</param>
		/// <returns>Transaction.</returns>
		public static Transaction SetVolume(this Transaction transaction, int volume)
		{
			transaction.Volume = volume;
			return transaction;
		}

		/// <summary>
		/// To install the transaction's first quantity.
		/// </summary>
		/// <param name="transaction">Transaction.</param>
		/// <param name="volume">The trade volume.</param>
		/// <returns>Transaction.</returns>
		public static Transaction SetFirstVolume(this Transaction transaction, int volume)
		{
			transaction.FirstVolume = volume;
			return transaction;
		}

		/// <summary>
		/// To install the transaction's second quantity.
		/// </summary>
		/// <param name="transaction">Transaction.</param>
		/// <param name="volume">The trade volume.</param>
		/// <returns>Transaction.</returns>
		public static Transaction SetSecondVolume(this Transaction transaction, int volume)
		{
			transaction.SecondVolume = volume;
			return transaction;
		}

		/// <summary>
		/// To enable/disable transaction control.
		/// </summary>
		/// <param name="transaction">Transaction.</param>
		/// <param name="isCheck">It is necessary to check a exceeding the limit.</param>
		/// <returns>Transaction.</returns>
		public static Transaction SetCheckLimit(this Transaction transaction, bool isCheck)
		{
			// The flag is inverted: requesting the check sends 0, and skipping it sends 1.
			transaction.CheckLimit = isCheck ? 0 : 1;
			return transaction;
		}

		/// <summary>
		/// To determine the transaction financial instrument ID.
		/// </summary>
		/// <param name="transaction">Transaction.</param>
		/// <param name="isin">Security ID.</param>
		/// <returns>Transaction.</returns>
		public static Transaction SetIsin(this Transaction transaction, string isin)
		{
			transaction.Isin = isin;
			return transaction;
		}

		/// <summary>
		/// To set the transaction order ID.
		/// </summary>
		/// <param name="transaction">Transaction.</param>
		/// <param name="id">Order ID.</param>
		/// <returns>Transaction.</returns>
		public static Transaction SetOrderId(this Transaction transaction, long id)
		{
			transaction.OrderId = id;
			return transaction;
		}

		/// <summary>
		/// To set the transaction first order ID.
		/// </summary>
		/// <param name="transaction">Transaction.</param>
		/// <param name="id">Order ID.</param>
		/// <returns>Transaction.</returns>
		public static Transaction SetFirstOrderId(this Transaction transaction, long id)
		{
			transaction.FirstOrderId = id;
			return transaction;
		}

		/// <summary>
		/// To set the transaction second order ID.
		/// </summary>
		/// <param name="transaction">Transaction.</param>
		/// <param name="id">Order ID.</param>
		/// <returns>Transaction.</returns>
		public static Transaction SetSecondOrderId(this Transaction transaction, long id)
		{
			transaction.SecondOrderId = id;
			return transaction;
		}

		/// <summary>
		/// To determine the order ID in the system quoting.
		/// </summary>
		/// <param name="transaction">Transaction.</param>
		/// <param name="id">Order ID.</param>
		/// <returns>Transaction.</returns>
		public static Transaction SetExternalId(this Transaction transaction, long id)
		{
			transaction.ExternalId = (int)id;
			return transaction;
		}

		/// <summary>
		/// To determine the ID of the first order in the system quoting.
		/// </summary>
		/// <param name="transaction">Transaction.</param>
		/// <param name="id">Order ID.</param>
		/// <returns>Transaction.</returns>
		public static Transaction SetFirstExternalId(this Transaction transaction, long id)
		{
			transaction.FirstExternalId = (int)id;
			return transaction;
		}

		/// <summary>
		/// To determine the ID of the second order in the system quoting.
		/// </summary>
		/// <param name="transaction">Transaction.</param>
		/// <param name="id">Order ID.</param>
		/// <returns>Transaction.</returns>
		public static Transaction SetSecondExternalId(this Transaction transaction, long id)
		{
			transaction.SecondExternalId = (int)id;
			return transaction;
		}

		/// <summary>
		/// To set the trade account.
		/// </summary>
		/// <param name="transaction">Transaction.</param>
		/// <param name="portfolio">Portfolio.</param>
		/// <returns>Transaction.</returns>
		public static Transaction SetClientCode(this Transaction transaction, string portfolio)
		{
			transaction.ClientCode = portfolio.ToClientCode();
			return transaction;
		}

		/// <summary>
		/// To set the edit mode.
		/// </summary>
		/// <param name="transaction">Transaction.</param>
		/// <param name="changeVolume">True if the volume change.</param>
		/// <returns>Transaction.</returns>
		public static Transaction SetMoveMode(this Transaction transaction, bool changeVolume)
		{
			// Inverted: changing the volume sends 0, and keeping it sends 1.
			transaction.MoveMode = changeVolume ? 0 : 1;
			return transaction;
		}

		/// <summary>
		/// To set the expiration time.
		/// </summary>
		/// <param name="transaction">Transaction.</param>
		/// <param name="timeInForce">Expiration time.</param>
		/// <returns>Transaction.</returns>
		public static Transaction SetTimeInForce(this Transaction transaction, TimeInForce timeInForce)
		{
			// Only these three values have exchange codes. Any other TimeInForce throws.
			switch (timeInForce)
			{
				case TimeInForce.PutInQueue:
					transaction.TimeInForce = 1;
					break;

				case TimeInForce.CancelBalance:
					transaction.TimeInForce = 2;
					break;

				case TimeInForce.MatchOrCancel:
					transaction.TimeInForce = 3;
					break;

				default:
					throw new ArgumentOutOfRangeException(Resources.UnavailableTimeInForce);
			}

			return transaction;
		}

		/// <summary>
		/// To set the order type - non-market.
		/// </summary>
		/// <param name="transaction">Transaction.</param>
		/// <param name="isUsual">Non-market.</param>
		/// <returns>Transaction.</returns>
		public static Transaction SetOrderType(this Transaction transaction, bool? isUsual)
		{
			// true sends 0, false sends 1, and null sends 2.
			transaction.OrderType = isUsual != null
				? ((bool)isUsual ? 0 : 1)
				: 2;

			return transaction;
		}

		/// <summary>
		/// To set the comment.
		/// </summary>
		/// <param name="transaction">Transaction.</param>
		/// <param name="comment">The comment.</param>
		/// <returns>Transaction.</returns>
		public static Transaction SetComment(this Transaction transaction, string comment)
		{
			transaction.Comment = comment;
			return transaction;
		}

		/// <summary>
		/// Установить дату окончания действия транзакции.
		/// </summary>
		/// <param name="transaction">Транзакция.</param>
		/// <param name="expiryDate">Дата окончания действия транзакции.</param>
		/// <returns>Транзакция.</returns>
		public static Transaction SetExpiryDate(this Transaction transaction, DateTimeOffset expiryDate)
		{
			// DateTimeOffset.MaxValue stands for "no expiry". It is replaced by today's local date
			// plus one year. Any other value is converted to Moscow time first, so the date part
			// is the Moscow calendar date.
			transaction.ExpiryDate = (expiryDate == DateTimeOffset.MaxValue
				? DateTime.Today.AddYears(1) : expiryDate.ToLocalTime(TimeHelper.Moscow)).ToTransactionString();
			return transaction;
		}

		/// <summary>
		/// Установить тэги стороны заявки.
		/// </summary>
		/// <param name="transaction">Транзакция.</param>
		/// <param name="brokerCode">Тэги стороны заявки. Участник.</param>
		/// <returns>Транзакция.</returns>
		public static Transaction SetBrokerCode(this Transaction transaction, string brokerCode)
		{
			transaction.BrokerCode = brokerCode;
			return transaction;
		}

		/// <summary>
		/// To set the tags order party.
		/// </summary>
		/// <param name="transaction">Transaction.</param>
		/// <param name="brokerToCode">Тэги стороны заявки. Участник, которому адресована заявка.</param>
		/// <returns>Transaction.</returns>
		public static Transaction SetBrokerToCode(this Transaction transaction, string brokerToCode)
		{
			transaction.BrokerToCode = brokerToCode;
			return transaction;
		}

		/// <summary>
		/// To set the tags order party.
		/// </summary>
		/// <param name="transaction">Transaction.</param>
		/// <param name="isHedge">Тэги стороны заявки. Признак заявки c признаком хеджа.</param>
		/// <returns>Transaction.</returns>
		public static Transaction SetHedge(this Transaction transaction, bool isHedge)
		{
			// Sent as 1 when set and 0 otherwise.
			transaction.Hedge = isHedge ? 1 : 0;
			return transaction;
		}

		/// <summary>
		/// To set the tags order party.
		/// </summary>
		/// <param name="transaction">Transaction.</param>
		/// <param name="isTrust">Тэги стороны заявки. Признак выставления заявки по доверенности.</param>
		/// <returns>Transaction.</returns>
		public static Transaction SetTrust(this Transaction transaction, bool isTrust)
		{
			transaction.Trust = isTrust ? 1 : 0;
			return transaction;
		}

		/// <summary>
		/// To determine the transaction refinancing rate.
		/// </summary>
		/// <param name="transaction">Transaction.</param>
		/// <param name="ratePrice">Refinancing rate.</param>
		/// <returns>Transaction.</returns>
		public static Transaction SetRatePrice(this Transaction transaction, decimal ratePrice)
		{
			transaction.RatePrice = ratePrice.ToPaddedPrice();
			return transaction;
		}

		/// <summary>
		/// To set the characteristics of the order.
		/// </summary>
		/// <param name="transaction">Transaction.</param>
		/// <param name="isRepo">Sign of the transaction repo.</param>
		/// <returns>Transaction.</returns>
		public static Transaction SetRepoMode(this Transaction transaction, bool isRepo)
		{
			// Unlike the other flags, false maps to 2, not 0.
			transaction.RepoMode = isRepo ? 1 : 2;
			return transaction;
		}

		/// <summary>
		/// To set the trading mode.
		/// </summary>
		/// <param name="transaction">Transaction.</param>
		/// <param name="mode">Mode.</param>
		/// <returns>Transaction.</returns>
		public static Transaction SetLimitMode(this Transaction transaction, int mode)
		{
			transaction.LimitMode = mode;
			return transaction;
		}
	}
}
