namespace Ecng.Trading.Algo.Positions
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;

	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// Класс позволяющий определять текущую позицию по портфелю.
	/// Позиция обновляется при каждом изменении портфеля.
	/// </summary>
	public class PortfolioPositionManager : BasePositionManager
	{
		/// <summary>
		/// A shared empty array, passed only to trigger a recalculation from the portfolio.
		/// </summary>
		private readonly static MyTrade[] _trades = new MyTrade[0];

		/// <summary>
		/// Все сделки.
		/// </summary>
		public override IEnumerable<MyTrade> Trades
		{
			get { return _trades; }
		}

		/// <summary>
		/// Портфель, для которого считается позиция.
		/// </summary>
		public Portfolio Portfolio { get; private set; }

		/// <summary>
		/// Создать <see cref="PortfolioPositionManager"/>.
		/// </summary>
		/// <param name="portfolio">Портфель, для которого считается позиция.</param>
		public PortfolioPositionManager(Portfolio portfolio)
		{
			if (portfolio == null)
				throw new ArgumentNullException("portfolio");

			Portfolio = portfolio;
			((INotifyPropertyChanged)Portfolio).PropertyChanged += PortfolioOnPropertyChanged;
		}

		/// <summary>
		/// Обработать новые сделки.
		/// </summary>
		/// <param name="trades">Сделки.</param>
		protected override void OnNewMyTrades(IEnumerable<MyTrade> trades)
		{
			// Ignores the trades and replaces the position with the portfolio's own value, so
			// nothing accumulates here.
			base.Position = Portfolio.GetPosition();
		}

		private void PortfolioOnPropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			// Any portfolio property change triggers a fresh read of the position.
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
