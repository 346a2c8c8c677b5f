/*
 * Creates random trades for a security: Generate sets the id, time, a direction that may be null
 * and a random volume, then passes the trade to the Generate overload that fills in the rest.
 */
using System;
using System.Collections.Generic;

using Ecng.Common;
using Ecng.Trading.BusinessEntities;

namespace Ecng.Trading.Algo.Testing
{
	public abstract class TradeGenerator : MarketDataGenerator<Trade, MarketDataGeneratorSettings>
	{
		private readonly IdGenerator _idGenerator;

		/// <summary>
		/// Uses a fresh default settings object when none is given.
		/// </summary>
		protected TradeGenerator(IdGenerator idGenerator)
			: this(idGenerator, new MarketDataGeneratorSettings())
		{
		}

		protected TradeGenerator(IdGenerator idGenerator, MarketDataGeneratorSettings settings)
			: base(settings)
		{
			if (idGenerator == null)
				throw new ArgumentNullException("idGenerator");

			_idGenerator = idGenerator;
		}

		public virtual Trade Generate(Security security, DateTime time, IEnumerable<Trade> trades)
		{
			if (security == null)
				throw new ArgumentNullException("security");

			// When RandomGen.GetBool() returns true the direction stays null; the volume is drawn
			// between 1 and Settings.MaxVolume.
			Trade trade = new Trade
			{
				Security = security,
				Id = _idGenerator.Next,
				Time = time,
				OrderDirection = !RandomGen.GetBool() ? RandomGen.GetEnum<OrderDirections>() : (OrderDirections?)null,
				Volume = RandomGen.GetInt(1, Settings.MaxVolume)
			};

			// Runs after the fields above are set, so the subclass fills price and other details on
			// this same trade before it is returned.
			Generate(trade, security, trades);

			return trade;
		}
	}
}
