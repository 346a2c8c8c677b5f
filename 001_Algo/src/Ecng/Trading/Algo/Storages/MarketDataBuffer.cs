/*
 * Buffers market data per security in a synchronized multi-dictionary and hands it out
 * destructively: each Get removes what it returns.
 */
namespace Ecng.Trading.Algo.Storages
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Ecng.Collections;
	using Ecng.Trading.BusinessEntities;

	using Wintellect.PowerCollections;

	public class MarketDataBuffer<TMarketData>
	{
		private readonly SynchronizedMultiDictionary<Security, TMarketData> _data = new SynchronizedMultiDictionary<Security, TMarketData>();

		public MarketDataBuffer()
		{
		}

		public int Size { get; set; }

		public void Add(Security security, TMarketData data)
		{
			_data.Add(security, data);
		}

		public MultiDictionary<Security, TMarketData> Get(int count)
		{
			var result = new MultiDictionary<Security, TMarketData>(false);

			// если буфер больше заданного размера, то отдаем его
			if (_data.Count > count)
				result.AddRange(_data.SyncGet(d =>
				{
					var items = d.ToArray();
					d.Clear();
					return items;
				}));

			return result;
		}

		/// <summary>
		/// Removes and returns one security's items in a single synchronized step; a security with
		/// nothing buffered yields an empty list.
		/// </summary>
		public IEnumerable<TMarketData> Get(Security security)
		{
			if (security == null)
				throw new ArgumentNullException("security");

			var list = new List<TMarketData>();
			list.AddRange(_data.SyncGet(d =>
			{
				var res = d.TryGetValue(security);
				if (res != null)
				{
					d.Remove(security);
					return res;
				}
				return Enumerable.Empty<TMarketData>();
			}));
			return list;
		}
	}
}
