/// <summary>
/// Encodes trades for one security into a bit list and decodes them back, on top of CandleStorage
/// keyed by trade id. Each trade is written as an id (a small delta or an absolute value), its
/// volume, a price delta via the base class, an optional direction and a time (a seconds delta or
/// an absolute time of day). The last id, price and time pass between batches through metaInfo, and
/// ReadItems starts from the values stored for the first batch. Writer and reader must keep the
/// same field order.
/// </summary>
internal sealed class TradeSerializer : CandleStorage<Ecng.Trading.BusinessEntities.Trade, long>
{
	public TradeSerializer(Ecng.Trading.BusinessEntities.Security security, string path)
		: base(security, path, t => t.Time, t => t.Security, t => t.Id)
	{
	}

	#region Properties

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetStorageFileName()
	{
		return StringPool.ResolveString(1215178139);
	}
    
	[System.Runtime.CompilerServices.SpecialName]
	public override string GetVersionKey()
    {
		return StringPool.ResolveString(1215177828);
	}
    
	[System.Runtime.CompilerServices.SpecialName]
	protected override int GetRecordSize()
    {
		// Fixed per-trade size estimate.
		return 50;
	}

	#endregion

	#region Methods

	protected override void WriteItems(System.Collections.Generic.List<bool> bits, System.Collections.Generic.IEnumerable<Ecng.Trading.BusinessEntities.Trade> trades, System.DateTime date, System.Collections.Generic.IDictionary<string, object> metaInfo)
    {
		long lastId;
		double lastPrice;
		System.DateTime lastTime;
		double priceStep;
		Ecng.Trading.BusinessEntities.Trade firstTrade;
		// The first batch seeds its state from the first trade, so an empty sequence makes
		// Enumerable.First throw.
		if (Ecng.Collections.CollectionHelper.IsEmpty(metaInfo))
		{
			firstTrade = System.Linq.Enumerable.First(trades);
			lastId = firstTrade.Id;
			lastPrice = firstTrade.Price;
			lastTime = firstTrade.Time;
			priceStep = GetSecurity().MinStepSize;
			metaInfo.Add(StringPool.ResolveString(1215177840), lastId);
			metaInfo.Add(StringPool.ResolveString(1215178438), lastPrice);
			metaInfo.Add(StringPool.ResolveString(1215178455), lastTime);
			metaInfo.Add(StringPool.ResolveString(1215176688), priceStep);
		}
		else
		{
			lastId = (long) metaInfo[StringPool.ResolveString(1215177798)];
			lastPrice = (double) metaInfo[StringPool.ResolveString(1215178407)];
			lastTime = (System.DateTime) metaInfo[StringPool.ResolveString(1215178423)];
			priceStep = (double) metaInfo[StringPool.ResolveString(1215176688)];
		}
		// The count is always 20 bits with no width flag, so one batch holds fewer than 1,048,576
		// trades.
		bits.AddRange(Ecng.Collections.CollectionHelper.ToBits(System.Linq.Enumerable.Count(trades), 20));
		long idDiff;
		System.TimeSpan timeDiff;
		foreach (Ecng.Trading.BusinessEntities.Trade trade in trades)
		{
			// Id, price and volume must all be positive, or the trade is rejected.
			if (trade.Id <= 0)
			{
				throw new System.ArgumentOutOfRangeException(StringPool.ResolveString(1215169787), trade.Id, StringPool.ResolveString(1215177819));
			}
			if (trade.Price <= 0)
			{
				throw new System.ArgumentOutOfRangeException(StringPool.ResolveString(1215169787), trade.Price, StringPool.ResolveString(1215177758));
			}
			if (trade.Volume <= 0)
			{
				throw new System.ArgumentOutOfRangeException(StringPool.ResolveString(1215169787), trade.Volume, StringPool.ResolveString(1215177927));
			}
			idDiff = trade.Id - lastId;
			// Ids 1024 or more apart are stored whole: 31 bits below int.MaxValue, otherwise 63.
			// Closer ids store a sign bit and a 10-bit magnitude, so 5000 to 5003 writes 1 and 3.
			if (Ecng.Common.MathHelper.Abs(idDiff) >= 1024)
			{
				bits.Add(true);
				if (trade.Id >= int.MaxValue)
				{
					bits.Add(true);
					bits.AddRange(Ecng.Collections.CollectionHelper.ToBits(trade.Id, 63));
				}
				else
				{
					bits.Add(false);
					bits.AddRange(Ecng.Collections.CollectionHelper.ToBits(trade.Id, 31));
				}
			}
			else
			{
				bits.Add(false);
				bits.Add(idDiff > 0);
				bits.AddRange(Ecng.Collections.CollectionHelper.ToBits(Ecng.Common.MathHelper.Abs(idDiff), 10));
			}
			lastId = trade.Id;
			// Volumes of 32767 or more use 23 bits; smaller ones use 15.
			if (trade.Volume >= 32767)
			{
				bits.Add(true);
				bits.AddRange(Ecng.Collections.CollectionHelper.ToBits(trade.Volume, 23));
			}
			else
			{
				bits.Add(false);
				bits.AddRange(Ecng.Collections.CollectionHelper.ToBits(trade.Volume, 15));
			}
			WriteDelta(bits, trade.Price, lastPrice, priceStep);
			lastPrice = trade.Price;
			// One bit says whether a direction is present. A second bit is true for Buy, and false
			// is read back as Sell.
			if (!trade.OrderDirection.HasValue)
			{
				bits.Add(false);
			}
			else
			{
				bits.Add(true);
				bits.Add(trade.OrderDirection == Ecng.Trading.BusinessEntities.OrderDirections.Buy);
			}
			timeDiff = trade.Time - lastTime;
			// A gap of a minute or more stores the hour, minute and second of the time of day.
			// Otherwise it stores a sign bit and 6 bits of the gap's Seconds component, so
			// sub-second parts are not kept.
			if (timeDiff >= System.TimeSpan.FromMinutes(1))
			{
				bits.Add(true);
				WriteTimeOfDay(bits, trade.Time.TimeOfDay);
			}
			else
			{
				bits.Add(false);
				bits.Add(timeDiff.Seconds > 0);
				bits.AddRange(Ecng.Collections.CollectionHelper.ToBits(Ecng.Common.MathHelper.Abs(timeDiff.Seconds), 6));
			}
			lastTime = trade.Time;
		}
		// Saves the last id, price and time for the next batch to resume from.
		metaInfo[StringPool.ResolveString(1215177798)] = lastId;
		metaInfo[StringPool.ResolveString(1215178407)] = lastPrice;
		metaInfo[StringPool.ResolveString(1215178423)] = lastTime;
    }

	protected override void ReadItems(Ecng.Collections.BitArrayReader reader, System.Collections.Generic.IList<Ecng.Trading.BusinessEntities.Trade> trades, System.DateTime date, int count, System.Version version, System.Collections.Generic.IDictionary<string, object> metaInfo)
	{
		// Starts from the first-batch values and decodes every trade in order.
		long lastId = (long) metaInfo[StringPool.ResolveString(1215177840)];
		decimal lastPrice = Ecng.Common.Converter.To<decimal>(metaInfo[StringPool.ResolveString(1215178438)]);
		System.DateTime lastTime = (System.DateTime) metaInfo[StringPool.ResolveString(1215178455)];
		decimal priceStep = Ecng.Common.Converter.To<decimal>(metaInfo[StringPool.ResolveString(1215176688)]);
		int batchEnd = 0;
		for (int i = 0; i < count; ++i)
		{
			if (i == batchEnd)
			{
				// A 20-bit count header precedes each batch; batchEnd accumulates the counts.
				batchEnd += reader.Read(20);
			}
			bool isPositive;
			int idDiff;
			if (reader.Read())
			{
				// A second flag chooses between the 63-bit and 31-bit absolute forms.
				lastId = reader.Read() ?  reader.Read(63) :  reader.Read(31);
			}
			else
			{
				isPositive = reader.Read();
				idDiff = reader.Read(10);
				lastId += isPositive ? idDiff : -idDiff;
			}
			int volume = reader.Read() ? reader.Read(23) : reader.Read(15);
			lastPrice = ReadDelta(reader, lastPrice, priceStep);
			System.Nullable<Ecng.Trading.BusinessEntities.OrderDirections> direction;
			if (!reader.Read())
			{
				direction = null;
			}
			else
			{
				direction = reader.Read() ? Ecng.Trading.BusinessEntities.OrderDirections.Buy : Ecng.Trading.BusinessEntities.OrderDirections.Sell;
			}
			bool isForward;
			System.TimeSpan timeDiff;
			if (reader.Read())
			{
				lastTime =  ReadTimeOfDay(reader, date);
			}
			else
			{
				isForward = reader.Read();
				timeDiff = System.TimeSpan.FromSeconds(reader.Read(6));
				// The sign bit decides whether the seconds are added or subtracted.
				lastTime += isForward ? timeDiff : System.TimeSpan.Zero - timeDiff;
			}
			Ecng.Trading.BusinessEntities.Trade trade;
			trade = new Ecng.Trading.BusinessEntities.Trade();
			trade.Security = GetSecurity();
			trade.Id = lastId;
			trade.Volume = volume;
			trade.OrderDirection = direction;
			trade.Price = (double) lastPrice;
			trade.Time = lastTime;
			trades.Add(trade);
			// After a batch's last trade the reader moves to a byte boundary, so the next header
			// is read from there.
			if (i == batchEnd - 1)
			{
				AlignToByte(reader);
			}
		}
    }

	/// <summary>
	/// Hour (0–23) in 5 bits, minute and second in 6 bits each, 17 bits in total; milliseconds are
	/// dropped.
	/// </summary>
	private static void WriteTimeOfDay(System.Collections.Generic.List<bool> bits, System.TimeSpan time)
	{
		if (bits == null)
		{
			throw new System.ArgumentNullException(StringPool.ResolveString(1215178031));
		}
		bits.AddRange(Ecng.Collections.CollectionHelper.ToBits(time.Hours, 5));
		bits.AddRange(Ecng.Collections.CollectionHelper.ToBits(time.Minutes, 6));
		bits.AddRange(Ecng.Collections.CollectionHelper.ToBits(time.Seconds, 6));
	}

	private static System.DateTime ReadTimeOfDay(Ecng.Collections.BitArrayReader reader, System.DateTime date)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException(StringPool.ResolveString(1215178118));
		}
		// C# evaluates arguments left to right, so hour, minute and second are read in the order
		// they were written.
		return date + new System.TimeSpan(reader.Read(5), reader.Read(6), reader.Read(6));
	}

	#endregion
}
