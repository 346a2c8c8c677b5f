/*
 * Base for latency managers that keep a running total of order latencies. Subclasses supply Orders
 * and pass changed orders to OnOrdersChanged, which updates a per-order map under its lock and
 * adjusts Latency. LatencyChanged fires only when the total actually changes.
 */
namespace Ecng.Trading.Algo.Latency
{
	using System;
	using System.Collections.Generic;
	using Ecng.Collections;
	using Ecng.Common;
	using Ecng.Trading.BusinessEntities;

	public abstract class BaseLatencyManager : Disposable, ILatencyManager
	{
		/// <summary>
		/// Holds the last latency seen for each order. Entries are never removed, so the total
		/// covers every order ever reported.
		/// </summary>
		private readonly SynchronizedDictionary<Order, TimeSpan> _orders = new SynchronizedDictionary<Order, TimeSpan>();

		protected BaseLatencyManager()
		{
		}

		public abstract IEnumerable<Order> Orders
		{
			get;
		}

		private TimeSpan _latency;

		public virtual TimeSpan Latency
		{
			get { return _latency; }
			protected set
			{
				if (_latency == value)
					return;

				_latency = value;
				LatencyChanged.SafeInvoke();
			}
		}

		public event Action LatencyChanged;

		public virtual void Init()
		{
		}

		/// <summary>
		/// Keeps a running total of order latencies; each order's latest latency is stored and only
		/// its change is added.
		/// </summary>
		protected virtual void OnOrdersChanged(IEnumerable<Order> orders)
		{
			_orders.SyncDo(dict =>
			{
				foreach (var order in orders)
				{
					var latency = order.GetLatency();

					// For example, an order reported first at 20 ms and then at 35 ms adds 20 and
					// then 15, so the total ends at 35 ms.
					var prev = dict.TryGetValue2(order);

					if (prev == null)
					{
						Latency += latency;
						dict.Add(order, latency);
					}
					else
					{
						Latency += (latency - prev.Value);
						dict[order] = latency;
					}
				}
			});
		}
	}
}
