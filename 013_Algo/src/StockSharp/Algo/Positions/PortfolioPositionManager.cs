namespace StockSharp.Algo.Positions
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;

	using StockSharp.BusinessEntities;

	/// <summary>
	/// Манагер для расчета позиции в разрезе портфелей.
	/// </summary>
	public class PortfolioPositionManager : BasePositionManager
	{
		/// <summary>
		/// Инициализировать <see cref="PortfolioPositionManager"/>.
		/// </summary>
		/// <param name="portfolio">Портфель.</param>
		public PortfolioPositionManager(Portfolio portfolio)
		{
			if (portfolio == null)
				throw new ArgumentNullException(nameof(portfolio));

			Portfolio = portfolio;
			Portfolio.PropertyChanged += OnPortfolioPropertyChanged;
		}

		/// <summary>
		/// All registered orders and own trades.
		/// </summary>
		public override IEnumerable<MyTrade> Trades
		{
			// No trades are kept; the position comes only from the portfolio.
			get { return Enumerable.Empty<MyTrade>(); }
		}
		
		/// <summary>
		/// Портфель.
		/// </summary>
		public Portfolio Portfolio { get; }

		/// <summary>
		/// Process new trades.
		/// </summary>
		/// <param name="trades">All the new trades.</param>
		protected override void ProcessNewMyTrades(IEnumerable<MyTrade> trades)
		{
			// The passed trades are ignored; the position is reset from the portfolio each time.
			Position = Portfolio.GetPosition();
		}

		private void OnPortfolioPropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			// Any portfolio property change triggers a full recalculation.
			ProcessNewMyTrades(Trades);
		}

		/// <summary>
		/// When tha manager is disposing, the event Disposed is called.
		/// </summary>
		protected override void DisposeManaged()
		{
			Portfolio.PropertyChanged -= OnPortfolioPropertyChanged;
			base.DisposeManaged();
		}
	}
}
