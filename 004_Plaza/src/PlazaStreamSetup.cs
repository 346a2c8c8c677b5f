/*
 * Configures which replication tables a PlazaTrader receives and how its streams are grouped. The
 * constructor forwards stream logs, installs the five-level aggregation tables, adds the default
 * tables and numbers each stream's group. The setters swap the tracked aggregation table in the
 * trader's table list, and the order-log switches add or drop the anonymous order log.
 */
using System.Linq;

using Ecng.Collections;
using Ecng.Common;

using StockSharp.Localization;
using StockSharp.Logging;
using StockSharp.Plaza;
using StockSharp.Plaza.Metadata;

internal sealed class PlazaStreamSetup
{	
	private readonly PlazaTrader _parent;

	public PlazaStreamSetup(PlazaTrader parent)
	{
		if (parent == null)
			throw new System.ArgumentNullException(nameof(parent));

		_parent = parent;

		var registry = _parent.TableRegistry;
		var streamRegistry = registry.StreamRegistry;

		foreach (var stream in streamRegistry.AllStreams)
		{
			// Each message is logged as info with the stream name prefixed, e.g. "[REPL:name]
			// text".
			stream.Log += (s, m) => _parent.AddInfoLog(() => "[REPL:{0}] {1}".Put(s.Name, m));
		}

		// Each setter also adds its chosen table to the trader's list.
		SetFuturesAggregationTable(registry.Aggregation5Future);
		SetOptionsAggregationTable(registry.Aggregation5Option);

		_parent.Tables.AddRange(registry.DefaultTables);

		var cg = _parent.StreamManager.ConnectionGroupping;

		// Streams given the same number form one group: aggregation books 0, trades 1, order log
		// 2, indices 3, and the MCX streams 4 to 6.
		cg[streamRegistry.Aggregation5Future] = 0;
		cg[streamRegistry.Aggregation5Option] = 0;
		cg[streamRegistry.Aggregation20Future] = 0;
		cg[streamRegistry.Aggregation20Option] = 0;
		cg[streamRegistry.Aggregation50Future] = 0;
		cg[streamRegistry.Aggregation50Option] = 0;
		
		cg[streamRegistry.TradeFuture] = 1;
		cg[streamRegistry.TradeOption] = 1;
		
		cg[streamRegistry.OrdersLog] = 2;
		
		cg[streamRegistry.Index] = 3;
		cg[streamRegistry.IndexLog] = 3;

		cg[streamRegistry.McxCommonCurrency] = 4;
		cg[streamRegistry.McxCommonSpot] = 4;
		cg[streamRegistry.McxInfoCurrency] = 4;
		cg[streamRegistry.McxInfoSpot] = 4;
		
		cg[streamRegistry.McxTradesCurrency] = 5;
		cg[streamRegistry.McxTradesSpot] = 5;

		cg[streamRegistry.McxAggrCurrency] = 6;
		cg[streamRegistry.McxAggrSpot] = 6;
	}

	private PlazaTable _aggregationFutures;

	public PlazaTable GetFuturesAggregationTable()
	{
		// Caches the first listed table from the futures aggregation set; a null result is not
		// cached, so the search repeats.
		return _aggregationFutures ?? (_aggregationFutures = _parent.Tables.FirstOrDefault(t => _parent.TableRegistry.AggregationFutures.Contains(t)));
	}

	public void SetFuturesAggregationTable(PlazaTable table)
	{
		// Null clears the selection; any other table must belong to the futures aggregation set.
		if (table != null && !_parent.TableRegistry.AggregationFutures.Contains(table))
			throw new System.ArgumentException(LocalizedStrings.Str1819Params.Put(table));

		if (_aggregationFutures == table)
			return;

		// The old table leaves the list before the new one joins, so switching depth replaces
		// rather than accumulates.
		if (_aggregationFutures != null)
			_parent.Tables.Remove(_aggregationFutures);

		_aggregationFutures = table;

		if (table != null)
			_parent.Tables.Add(table);
	}

	private PlazaTable _aggregationOptions;

	public PlazaTable GetOptionsAggregationTable()
	{
		return _aggregationOptions ?? (_aggregationOptions = _parent.Tables.FirstOrDefault(t => _parent.TableRegistry.AggregationOptions.Contains(t)));
	}

	public void SetOptionsAggregationTable(PlazaTable table)
	{
		if (table != null && !_parent.TableRegistry.AggregationOptions.Contains(table))
			throw new System.ArgumentException(LocalizedStrings.Str1820Params.Put(table));

		if (_aggregationOptions == table)
			return;

		if (_aggregationOptions != null)
			_parent.Tables.Remove(_aggregationOptions);

		_aggregationOptions = table;

		if (table != null)
			_parent.Tables.Add(table);
	}

	private bool _isAnonymousOrdLog;

	public bool IsAnonymousLogEnabled()
	{
		return _isAnonymousOrdLog;
	}

	public void SetAnonymousLogEnabled(bool value)
	{
		if (_isAnonymousOrdLog == value)
			return;

		_isAnonymousOrdLog = value;

		// Enabling also drops both trade tables; disabling removes only the log and does not
		// restore them.
		if (_isAnonymousOrdLog)
		{
			_parent.Tables.Add(_parent.TableRegistry.AnonymousOrdersLog);
			_parent.Tables.Remove(_parent.TableRegistry.TradeFuture);
			_parent.Tables.Remove(_parent.TableRegistry.TradeOption);
		}
		else
		{
			_parent.Tables.Remove(_parent.TableRegistry.AnonymousOrdersLog);
		}
	}

	private bool _isAnonymousOrdLog5;

	public bool IsReducedMode()
	{
		return _isAnonymousOrdLog5;
	}

	public void SetReducedMode(bool value)
	{
		if (_isAnonymousOrdLog5 == value)
			return;

		_isAnonymousOrdLog5 = value;

		// Clearing both aggregation tables through their setters also removes them from the list,
		// and turning the mode off does not bring them back.
		if (_isAnonymousOrdLog5)
		{
			_parent.Tables.Add(_parent.TableRegistry.AnonymousOrdersLog);

			SetFuturesAggregationTable(null);
			SetOptionsAggregationTable(null);
		}
		else
		{
			_parent.Tables.Remove(_parent.TableRegistry.AnonymousOrdersLog);
		}
	}
}
