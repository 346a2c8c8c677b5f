/// <summary>
/// Encodes order book snapshots for one security into a compact bit list and decodes them back, on
/// top of CandleStorage keyed by last-change time. WriteItems first either seeds running state from
/// the first usable snapshot or restores it from metaInfo: the level count, the previous mid price,
/// the previous time and the price step. It then writes a count header and, for each snapshot, a
/// time delta and maxDepth bid/ask levels priced as deltas. ReadItems consumes the same bits in the
/// same order, so any change to one side must be mirrored in the other, and metaInfo must carry
/// state from batch to batch.
/// </summary>
internal sealed class MarketDepthSerializer : CandleStorage<Ecng.Trading.BusinessEntities.MarketDepth, System.DateTime>
{
	public MarketDepthSerializer(Ecng.Trading.BusinessEntities.Security security, string path, int depth)
		: base(security, path, d => d.LastChangeTime, d => d.Security, d => d.LastChangeTime)
	{
		SetDepth(depth);
	}

	#region Fields

	/// <summary>
	/// Number of book levels written per snapshot. It is set by the constructor and copied into
	/// metaInfo on the first write, and ReadItems uses that stored copy.
	/// </summary>
	private int depth;

	#endregion

	#region Properties

	public int GetDepth()
	{
		return depth;
	}
	
	private void SetDepth(int value)
	{
		depth = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetStorageFileName()
	{
		return StringPool.ResolveString(1215178358);
	}
    
	[System.Runtime.CompilerServices.SpecialName]
	public override string GetVersionKey()
    {
		return StringPool.ResolveString(1215178311);
    }
    
	[System.Runtime.CompilerServices.SpecialName]
	protected override int GetRecordSize()
    {
		// Per-snapshot size estimate of 16 plus 25 per level, so a depth of 5 gives 16 + 125 =
		// 141.
		return 16 + (GetDepth() * 25);
	}

	#endregion

	#region Methods

	/// <summary>
	/// Takes the mid price from the best pair: bid plus half the spread, or ask minus half the
	/// spread when there is no bid, and 0 when both sides are empty. For example, bid 100 with
	/// SpreadPrice 2 gives 101. Both the writer and the reader use it to restart each snapshot's
	/// price chain.
	/// </summary>
	private static double GetMiddlePrice(Ecng.Trading.BusinessEntities.MarketDepth marketDepth)
	{
		if (marketDepth == null)
		{
			throw new System.ArgumentNullException(StringPool.ResolveString(1215175983));
		}
		Ecng.Trading.BusinessEntities.MarketDepthPair bestPair = marketDepth.BestPair;
		if (bestPair.Bid != null)
		{
			return bestPair.Bid.Price + bestPair.SpreadPrice / 2;
		}
		if (bestPair.Ask != null)
		{
			return bestPair.Ask.Price - bestPair.SpreadPrice / 2;
		}
		return 0;
	}
    
	protected override void WriteItems(System.Collections.Generic.List<bool> bits, System.Collections.Generic.IEnumerable<Ecng.Trading.BusinessEntities.MarketDepth> depths, System.DateTime date, System.Collections.Generic.IDictionary<string, object> metaInfo)
    {
		int maxDepth;
		double priceStep, lastMiddlePrice;
		System.DateTime lastTime;
		Ecng.Trading.BusinessEntities.MarketDepth firstDepth;
		// Empty metaInfo marks the first batch. Its starting state comes from the first snapshot
		// that has any side and is recorded so the reader and later batches start from the same
		// values.
		if (Ecng.Collections.CollectionHelper.IsEmpty(metaInfo))
		{
			firstDepth = System.Linq.Enumerable.FirstOrDefault(depths, d => d.BestPair.Bid != null || d.BestPair.Ask != null);
			// If every snapshot is empty on both sides there is no mid price to seed from, so the
			// batch is rejected.
			if (firstDepth == null)
			{
				throw new System.ArgumentException(StringPool.ResolveString(1215178323), StringPool.ResolveString(1215178466));
			}
			maxDepth = GetDepth();
			lastMiddlePrice = GetMiddlePrice(firstDepth);
			lastTime = firstDepth.LastChangeTime;
			priceStep = GetSecurity().MinStepSize;
			metaInfo.Add(StringPool.ResolveString(1215178487), maxDepth);
			metaInfo.Add(StringPool.ResolveString(1215178438), lastMiddlePrice);
			metaInfo.Add(StringPool.ResolveString(1215178455), Ecng.Common.Converter.To<long>(lastTime));
			metaInfo.Add(StringPool.ResolveString(1215176688), priceStep);
		}
		else
		{
			// Later batches continue from the time and mid price that the previous batch left in
			// metaInfo.
			maxDepth = (int) metaInfo[StringPool.ResolveString(1215178487)];
			lastMiddlePrice = (double) metaInfo[StringPool.ResolveString(1215178407)];
			lastTime = Ecng.Common.Converter.To<System.DateTime>(metaInfo[StringPool.ResolveString(1215178423)]);
			priceStep = (double) metaInfo[StringPool.ResolveString(1215176688)];
		}
		// The count header is a flag bit plus 20 bits for 1024 or more snapshots, or 10 bits
		// otherwise; 300 snapshots take 1 + 10 bits. ReadItems reads the flag to choose the width.
		if (System.Linq.Enumerable.Count(depths) >= 1024)
		{
			bits.Add(true);
			bits.AddRange(Ecng.Collections.CollectionHelper.ToBits(System.Linq.Enumerable.Count(depths), 20));
		}
		else
		{
			bits.Add(false);
			bits.AddRange(Ecng.Collections.CollectionHelper.ToBits(System.Linq.Enumerable.Count(depths), 10));
		}
		System.TimeSpan timeDiff;
		double lastBidPrice, lastAskPrice;
		int i;
		foreach (Ecng.Trading.BusinessEntities.MarketDepth marketDepth in depths)
		{
			timeDiff = marketDepth.LastChangeTime - lastTime;
			// A time earlier than the previous one cannot be stored as a delta, so snapshots must
			// come in non-decreasing time.
			if (timeDiff < System.TimeSpan.Zero)
			{
				throw new System.ArgumentException(StringPool.ResolveString(1215178374), StringPool.ResolveString(1215178466));
			}
			// A gap of a minute or more stores the absolute time of day. A shorter gap stores 6
			// bits of seconds and 10 bits of milliseconds, so 2.35 s is written as 2 and 350.
			if (timeDiff >= System.TimeSpan.FromMinutes(1))
			{
				bits.Add(true);
				WriteTime(bits, marketDepth.LastChangeTime);
			}
			else
			{
				bits.Add(false);
				bits.AddRange(Ecng.Collections.CollectionHelper.ToBits(timeDiff.Seconds, 6));
				bits.AddRange(Ecng.Collections.CollectionHelper.ToBits(timeDiff.Milliseconds, 10));
			}
			lastTime = marketDepth.LastChangeTime;
			// Both sides restart from the previous snapshot's mid price. The first level is a
			// delta from the mid, and each deeper level is a delta from the level above on the
			// same side.
			lastBidPrice = lastMiddlePrice;
			lastAskPrice = lastMiddlePrice;
			foreach (Ecng.Trading.BusinessEntities.MarketDepthPair pair in marketDepth.GetTopPairs(maxDepth))
			{
				// Bid then ask, level by level; ReadQuote calls must follow this exact
				// interleaving.
				lastBidPrice = WriteQuote(bits, pair.Bid, lastBidPrice, priceStep);
				lastAskPrice = WriteQuote(bits, pair.Ask, lastAskPrice, priceStep);
			}
			// The mid price is taken after the levels are written, so the next snapshot's deltas
			// are relative to this one; ReadItems recomputes it the same way from the decoded
			// book.
			lastMiddlePrice = GetMiddlePrice(marketDepth);
			// Books shallower than maxDepth are padded with two zero presence bits (bid and ask)
			// per missing level, so the reader can always read maxDepth levels.
			for (i = 0; i < maxDepth - marketDepth.Depth; ++i)
			{
				bits.Add(false);
				bits.Add(false);
			}
		}
		// Saves the final time (as a long) and mid price so the next batch resumes from them.
		metaInfo[StringPool.ResolveString(1215178423)] = Ecng.Common.Converter.To<long>(lastTime);
		metaInfo[StringPool.ResolveString(1215178407)] = lastMiddlePrice;
    }

	protected override void ReadItems(Ecng.Collections.BitArrayReader reader, System.Collections.Generic.IList<Ecng.Trading.BusinessEntities.MarketDepth> depths, System.DateTime date, int count, System.Version version, System.Collections.Generic.IDictionary<string, object> metaInfo)
    {
		// Starts from the first-batch values in metaInfo and rebuilds each snapshot in sequence,
		// so decoding must begin at the start of the stored stream.
		int maxDepth = (int) metaInfo[StringPool.ResolveString(1215178487)];
		decimal middlePrice = Ecng.Common.Converter.To<decimal>(metaInfo[StringPool.ResolveString(1215178438)]);
		decimal priceStep = Ecng.Common.Converter.To<decimal>(metaInfo[StringPool.ResolveString(1215176688)]);
		System.DateTime lastTime = Ecng.Common.Converter.To<System.DateTime>(metaInfo[StringPool.ResolveString(1215178455)]);
		int batchEnd = 0;
		for (int i = 0; i < count; ++i)
		{
			// A count header precedes each batch. batchEnd accumulates the counts, so headers of
			// 300 and 200 give batch ends 300 and 500.
			if (i == batchEnd)
			{
				batchEnd += reader.Read(reader.Read() ? 20 : 10);
			}
			int seconds, milliseconds;
			if (reader.Read())
			{
				// The absolute form is a time of day added to date.
				lastTime =  ReadTime(reader, date);
			}
			else
			{
				seconds = reader.Read(6);
				milliseconds = reader.Read(10);
				lastTime += new System.TimeSpan(0, 0, 0, seconds, milliseconds);
			}
			System.Collections.Generic.List<Ecng.Trading.BusinessEntities.Quote> quotes = new System.Collections.Generic.List<Ecng.Trading.BusinessEntities.Quote>();
			decimal lastBidPrice = middlePrice;
			decimal lastAskPrice = middlePrice;
			int level;
			Ecng.Trading.BusinessEntities.Quote bid, ask;
			// Always reads maxDepth levels, matching the writer's padding. When a side is absent,
			// the next level's delta is still based on that side's last price.
			for (level = 0; level < maxDepth; ++level)
			{
				bid = ReadQuote(reader, lastBidPrice, priceStep, Ecng.Trading.BusinessEntities.OrderDirections.Buy);
				ask = ReadQuote(reader, lastAskPrice, priceStep, Ecng.Trading.BusinessEntities.OrderDirections.Sell);
				if (bid != null)
				{
					lastBidPrice = (decimal) bid.Price;
					quotes.Add(bid);
				}
				if (ask != null)
				{
					lastAskPrice = (decimal) ask.Price;
					quotes.Add(ask);
				}
			}
			Ecng.Trading.BusinessEntities.MarketDepth marketDepth;
			marketDepth = new Ecng.Trading.BusinessEntities.MarketDepth(GetSecurity(), quotes);
			marketDepth.LastChangeTime = lastTime;
			depths.Add(marketDepth);
			middlePrice = (decimal) GetMiddlePrice(marketDepth);
			// After a batch's last snapshot the reader moves to a byte boundary, so the next batch
			// header is read from there.
			if (i == batchEnd - 1)
			{
				AlignToByte(reader);
			}
		}
    }

	/// <summary>
	/// Writes a presence bit; for a present quote it then writes the price delta and the volume
	/// with a width flag. It returns the price the next level chains from, or lastPrice unchanged
	/// when the quote is absent. Price and volume must be positive.
	/// </summary>
	private double WriteQuote(System.Collections.Generic.List<bool> bits, Ecng.Trading.BusinessEntities.Quote quote, double lastPrice, double priceStep)
    {
		if (bits == null)
		{
			throw new System.ArgumentNullException(StringPool.ResolveString(1215178031));
		}
		bits.Add(quote != null);
		if (quote == null)
		{
			return lastPrice;
		}
		if (quote.Price <= 0)
		{
			throw new System.ArgumentOutOfRangeException(StringPool.ResolveString(1215178046), quote.Price, StringPool.ResolveString(1215178034));
		}
		if (quote.Volume <= 0)
		{
			throw new System.ArgumentOutOfRangeException(StringPool.ResolveString(1215178046), quote.Volume, StringPool.ResolveString(1215178225));
		}
		WriteDelta(bits, quote.Price, lastPrice, priceStep);
		// Volumes above 32767 need 23 bits; 32767 and below fit the 15-bit form.
		if (quote.Volume > 32767)
		{
			bits.Add(true);
			bits.AddRange(Ecng.Collections.CollectionHelper.ToBits(quote.Volume, 23));
		}
		else
		{
			bits.Add(false);
			bits.AddRange(Ecng.Collections.CollectionHelper.ToBits(quote.Volume, 15));
		}
		return quote.Price;
    }

	/// <summary>
	/// Mirror of WriteQuote. Side is not stored in the bits, so the caller supplies it.
	/// </summary>
	private Ecng.Trading.BusinessEntities.Quote ReadQuote(Ecng.Collections.BitArrayReader reader, decimal lastPrice, decimal priceStep, Ecng.Trading.BusinessEntities.OrderDirections direction)
	{
		if (!reader.Read())
		{
			return null;
		}
		lastPrice = ReadDelta(reader, lastPrice, priceStep);
		int volume = reader.Read() ? reader.Read(23) : reader.Read(15);
		Ecng.Trading.BusinessEntities.Quote quote = new Ecng.Trading.BusinessEntities.Quote();
		quote.Security = GetSecurity();
		quote.Price = (double) lastPrice;
		quote.Volume = volume;
		quote.OrderDirection = direction;
		return quote;
    }

	private static void WriteTime(System.Collections.Generic.List<bool> bits, System.DateTime time)
    {
		if (bits == null)
		{
			throw new System.ArgumentNullException(StringPool.ResolveString(1215178162));
		}
		// Milliseconds since midnight stay below 86,400,000, which fits in 27 bits (up to
		// 134,217,727).
		bits.AddRange(Ecng.Collections.CollectionHelper.ToBits((int) time.TimeOfDay.TotalMilliseconds, 27));
	}
	
	private static System.DateTime ReadTime(Ecng.Collections.BitArrayReader reader, System.DateTime date)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException(StringPool.ResolveString(1215178118));
		}
		// The result is date plus the stored offset.
		return date + System.TimeSpan.FromMilliseconds(reader.Read(27));
	}

	#endregion
}
