namespace StockSharp.Algo.PnL
{
	using System;

	using Ecng.Common;

	using StockSharp.BusinessEntities;

	/// <summary>
	/// A manager that follows a profit and loss.
	/// </summary>
	public interface IPnLManager : IDisposable
	{
		/// <summary>
		/// The profit and loss.
		/// </summary>
		decimal PnL { get; }

		/// <summary>
		/// Raised when <see cref="PnL"/> may have changed.
		/// </summary>
		event Action PnLChanged;
	}

	/// <summary>
	/// The base of the profit-and-loss managers.
	/// </summary>
	public abstract class BasePnLManager : Disposable, IPnLManager
	{
		/// <inheritdoc />
		public abstract decimal PnL { get; set; }

		/// <summary>
		/// The realized part of <see cref="PnL"/>.
		/// </summary>
		public abstract decimal RelatedValue { get; }

		/// <summary>
		/// Take in the trades made before the manager.
		/// </summary>
		public virtual void Init()
		{
			RaisePnLChanged();
		}

		/// <inheritdoc />
		public event Action PnLChanged;

		/// <summary>
		/// Raised for each own trade with the profit or loss it realized.
		/// </summary>
		public event Action<MyTrade, decimal> NewMyTrade;

		/// <summary>
		/// Raise <see cref="PnLChanged"/>.
		/// </summary>
		protected void RaisePnLChanged() => PnLChanged.SafeInvoke();

		/// <summary>
		/// Raise <see cref="NewMyTrade"/>.
		/// </summary>
		protected void RaiseNewMyTrade(MyTrade trade, decimal pnl) => NewMyTrade.SafeInvoke(trade, pnl);
	}
}
