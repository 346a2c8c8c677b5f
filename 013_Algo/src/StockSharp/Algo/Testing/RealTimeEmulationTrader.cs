namespace StockSharp.Algo.Testing
{
	using System;

	using StockSharp.BusinessEntities;
	using StockSharp.Messages;

	/// <summary>
	/// A connector that takes the real market data of an adapter and executes the orders of the given
	/// portfolio in a market emulator against that data.
	/// </summary>
	public class RealTimeEmulationTrader<TUnderlyingMarketDataAdapter> : Connector
		where TUnderlyingMarketDataAdapter : class, IMessageAdapter
	{
		private readonly Portfolio _portfolio;
		private readonly bool _ownAdapter;

		/// <summary>
		/// Initializes a new instance of the <see cref="RealTimeEmulationTrader{TUnderlyingMarketDataAdapter}"/>.
		/// </summary>
		/// <param name="underlyingMarketDataAdapter">The adapter of the market data; the trader connects it.</param>
		/// <param name="portfolio">The portfolio raised after the connection.</param>
		/// <param name="ownAdapter">Whether the adapter is disposed with the trader.</param>
		public RealTimeEmulationTrader(TUnderlyingMarketDataAdapter underlyingMarketDataAdapter, Portfolio portfolio, bool ownAdapter)
		{
			if (underlyingMarketDataAdapter == null)
				throw new ArgumentNullException(nameof(underlyingMarketDataAdapter));

			if (portfolio == null)
				throw new ArgumentNullException(nameof(portfolio));

			UnderlyingMarketDataAdapter = underlyingMarketDataAdapter;
			_portfolio = portfolio;
			_ownAdapter = ownAdapter;

			Adapter.InnerAdapters.Add(underlyingMarketDataAdapter);
			EmulationAdapter = new EmulationMessageAdapter(underlyingMarketDataAdapter, TransactionIdGenerator);
			Adapter.InnerAdapters.Add(EmulationAdapter);
		}

		/// <summary>
		/// The adapter of the market data.
		/// </summary>
		public TUnderlyingMarketDataAdapter UnderlyingMarketDataAdapter { get; }

		/// <summary>
		/// The adapter that executes the orders.
		/// </summary>
		public EmulationMessageAdapter EmulationAdapter { get; }

		/// <inheritdoc />
		protected override void OnProcessMessage(Message message)
		{
			base.OnProcessMessage(message);

			if (message is ConnectMessage && ConnectionState == ConnectionStates.Connected)
			{
				GetOrCreatePortfolio(_portfolio.Name, () =>
				{
					_portfolio.CurrentValue = _portfolio.BeginValue;
					return _portfolio;
				});
			}
		}

		/// <inheritdoc />
		protected override void DisposeManaged()
		{
			if (!_ownAdapter)
				Adapter.InnerAdapters.Remove(UnderlyingMarketDataAdapter);

			base.DisposeManaged();
		}
	}
}
