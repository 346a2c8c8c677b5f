namespace Ecng.Trading.Algo.PnL
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;

	using Ecng.Common;

	using Ecng.Trading.Algo.Positions;
	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// Класс позволяющий определять текущую прибыль-убыток по портфелю.
	/// Значение обновляется при каждом изменении портфеля.
	/// </summary>
	public class PortfolioPnLManager : BasePnLManager
	{
		/// <summary>
		/// One shared empty array, passed to the base only to raise PnLChanged without changing any
		/// positions.
		/// </summary>
		private readonly static MyTrade[] _trades = new MyTrade[0];

		/// <summary>
		/// Портфель, для которого считается PnL.
		/// </summary>
		public Portfolio Portfolio { get; private set; }

		/// <summary>
		/// Создать <see cref="PortfolioPnLManager"/>.
		/// </summary>
		/// <param name="portfolio">Портфель, для которого считается PnL.</param>
		public PortfolioPnLManager(Portfolio portfolio)
		{
			if (portfolio == null)
				throw new ArgumentNullException("portfolio");

			Portfolio = portfolio;
			((INotifyPropertyChanged)Portfolio).PropertyChanged += PortfolioOnPropertyChanged;
		}

		/// <summary>
		/// Все сделки.
		/// </summary>
		public override IEnumerable<MyTrade> Trades
		{
			get { return _trades; }
		}

		/// <summary>
		/// Позиции.
		/// </summary>
		public override IPositionManager PositionManager
		{
			// This class has no position manager; its Init does not reach this property.
			get { throw new NotSupportedException(); }
		}

		/// <summary>
		/// Обработать события.
		/// </summary>
		public override void Init()
		{
			// PnL is read from the portfolio, so there is no position manager to initialize.
			OnNewMyTrades(Trades);
		}

		/// <summary>
		/// Прибыль или убыточность позиции.
		/// </summary>
		public override double PnL
		{
			// PnL comes from the portfolio itself and ignores the trade-based figures held by the
			// base class.
			get { return Portfolio.GetPnL().Value; }
		}

		private void PortfolioOnPropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			// Any portfolio property change is reported as a PnL change.
			OnNewMyTrades(_trades);
		}

		/// <summary>
		/// Отписать события.
		/// </summary>
		protected override void DisposeManaged()
		{
			((INotifyPropertyChanged)Portfolio).PropertyChanged -= PortfolioOnPropertyChanged;
			base.DisposeManaged();
		}
	}
}
