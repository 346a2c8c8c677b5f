namespace StockSharp.Plaza;

using System;
using System.Collections.Generic;

using StockSharp.Plaza.Metadata;
using StockSharp.Localization;

/// <summary>
/// The registry containing all PlazaStream.
/// </summary>
public class PlazaStreamRegistry
{
	/// <summary>
	/// All streams of the equipment.
	/// </summary>
	public readonly PlazaStream[] AllStreams;

	/// <summary>
	/// Streamer for Trade_FUTURE table.
	/// </summary>
	public readonly PlazaStream TradeFuture;

	/// <summary>
	/// Streamer for Trade_OPT table.
	/// </summary>
	public readonly PlazaStream TradeOption;

	/// <summary>
	/// Streamer for OrdersLog table (full orders log).
	/// </summary>
	public readonly PlazaStream OrdersLog;

	/// <summary>
	/// Streamer for OrdersAggr.
	/// </summary>
	public readonly PlazaStream OrdersBook;

	/// <summary>
	/// Streamer for OrderBook_FUT table (futures order book).
	/// </summary>
	public readonly PlazaStream OrderBookFuture;

	/// <summary>
	/// Streamer for OrderBook_OPT table (option order book).
	/// </summary>
	public readonly PlazaStream OrderBookOption;

	/// <summary>
	/// Streamer for Deal table.
	/// </summary>
	public readonly PlazaStream Deal;

	/// <summary>
	/// Streamer for CommonInfo_FUT table (futures trades).
	/// </summary>
	public readonly PlazaStream CommonFuture;

	/// <summary>
	/// Streamer for CommonInfo_OPT table (options trades).
	/// </summary>
	public readonly PlazaStream CommonOption;

	/// <summary>
	/// Streamer for OrdStatistcs_FUT table (futures aggregation).
	/// </summary>
	public readonly PlazaStream Aggregation20Future;

	/// <summary>
	/// Streamer for OrdStatistcs_OPT table (options aggregation).
	/// </summary>
	public readonly PlazaStream Aggregation20Option;

	/// <summary>
	/// Streamer for OrdStatOptions table (futures aggregation).
	/// </summary>
	public readonly PlazaStream Aggregation50Future;

	/// <summary>
	/// Streamer for OrdStatOptions table (options aggregation).
	/// </summary>
	public readonly PlazaStream Aggregation50Option;

	/// <summary>
	/// Streamer for FutInfo table (futures aggregation).
	/// </summary>
	public readonly PlazaStream Aggregation5Future;

	/// <summary>
	/// Streamer for OptInfo table (options aggregation).
	/// </summary>
	public readonly PlazaStream Aggregation5Option;

	/// <summary>
	/// Streamer for FORTS_POS_REPL (positions).
	/// </summary>
	public readonly PlazaStream Positions;

	/// <summary>
	/// Streamer for FORTS_PART_REPL (portfolios).
	/// </summary>
	public readonly PlazaStream Portfolios;

	/// <summary>
	/// Streamer for FutInstrument table (futures information).
	/// </summary>
	public readonly PlazaStream InfoFuture;

	/// <summary>
	/// Streamer for OptInstrument table (options information).
	/// </summary>
	public readonly PlazaStream InfoOption;

	/// <summary>
	/// Streamer for MiscInfo table (market situation).
	/// </summary>
	public readonly PlazaStream MiscInfo;

	/// <summary>
	/// Streamer for MarketMaker table (options information).
	/// </summary>
	public readonly PlazaStream MarketMaking;

	/// <summary>
	/// Streamer for Session table (clearing flags).
	/// </summary>
	public readonly PlazaStream Clearing;

	/// <summary>
	/// Streamer for Index table (IDX, index ASK, index BID).
	/// </summary>
	public readonly PlazaStream Index;

	/// <summary>
	/// Streamer for RtsIndexLog stream (information about future indexes).
	/// </summary>
	public readonly PlazaStream IndexLog;

	/// <summary>
	/// Streamer for FortsMoney table (variation margins).
	/// </summary>
	public readonly PlazaStream VarMargin;

	/// <summary>
	/// Streamer for FortsVola table (volatility of the last trades).
	/// </summary>
	public readonly PlazaStream Volatility;

	/// <summary>
	/// Streamer for FortsInfo table (system information).
	/// </summary>
	public readonly PlazaStream Info;

	/// <summary>
	/// Streamer for FortsBoard table (penalties on the money and position).
	/// </summary>
	public readonly PlazaStream Penalty;

	/// <summary>
	/// Streamer for SecRate table (rate).
	/// </summary>
	public readonly PlazaStream Rate;

	/// <summary>
	/// Streamer for MCXTrades_SPOT table (values from trades).
	/// </summary>
	public readonly PlazaStream McxTradesSpot;

	/// <summary>
	/// Streamer for MCXTrades_CURRENCY table (values from trades).
	/// </summary>
	public readonly PlazaStream McxTradesCurrency;

	/// <summary>
	/// Streamer for MCXCommoninfo_SPOT table (current common data).
	/// </summary>
	public readonly PlazaStream McxCommonSpot;

	/// <summary>
	/// Streamer for MCXCommonInfo_CURRENCY table (current common data).
	/// </summary>
	public readonly PlazaStream McxCommonCurrency;

	/// <summary>
	/// Streamer for MCXAggr_SPOT table (DOM).
	/// </summary>
	public readonly PlazaStream McxAggrSpot;

	/// <summary>
	/// Streamer for MCXAggr_CURRENCY table (DOM).
	/// </summary>
	public readonly PlazaStream McxAggrCurrency;

	/// <summary>
	/// Streamer for MCXDeals_SPOT table (aggregated data by order).
	/// </summary>
	public readonly PlazaStream McxInfoSpot;

	/// <summary>
	/// Streamer for MCXInfo_CURRENCY table (aggregated data by order).
	/// </summary>
	public readonly PlazaStream McxInfoCurrency;

	/// <summary>
	/// Builds every stream once, each bound to this registry so it can reach it through
	/// GetRegistry. The table registry is required.
	/// </summary>
	internal PlazaStreamRegistry(PlazaTableRegistry tableRegistry)
	{
		if (tableRegistry == null)
			throw new ArgumentNullException(nameof(tableRegistry));

		_tableRegistry = tableRegistry;

		// The add order below becomes the order of AllStreams.
		var allStreams = new List<PlazaStream>();

		// Each name ends in "_REPL". The stream manager names the stream's "{Name}.ini" config
		// file after it and, with "_REPL" or "_FAST" stripped, worker thread titles.
		allStreams.Add(TradeFuture = new(this, "FUTTRADE_REPL"));
		allStreams.Add(TradeOption = new PlazaStream(this, "OPTTRADE_REPL"));
		allStreams.Add(OrdersLog = new PlazaStream(this, "ORDERLOG_REPL"));
		allStreams.Add(OrdersBook = new PlazaStream(this, "ORDERBOOK_REPL"));
		allStreams.Add(Deal = new PlazaStream(this, "DEALS_REPL"));
		allStreams.Add(OrderBookFuture = new PlazaStream(this, "FUTORDERBOOK_REPL"));
		allStreams.Add(OrderBookOption = new PlazaStream(this, "OPTORDERBOOK_REPL"));
		allStreams.Add(CommonFuture = new PlazaStream(this, "FUTCOMMON_REPL"));
		allStreams.Add(CommonOption = new PlazaStream(this, "OPTCOMMON_REPL"));
		allStreams.Add(Aggregation20Future = new PlazaStream(this, "FUTAGGR20_REPL"));
		allStreams.Add(Aggregation20Option = new PlazaStream(this, "OPTAGGR20_REPL"));
		allStreams.Add(Aggregation50Future = new PlazaStream(this, "FUTAGGR50_REPL"));
		allStreams.Add(Aggregation50Option = new PlazaStream(this, "OPTAGGR50_REPL"));
		allStreams.Add(Aggregation5Future = new PlazaStream(this, "FUTAGGR5_REPL"));
		allStreams.Add(Aggregation5Option = new PlazaStream(this, "OPTAGGR5_REPL"));
		allStreams.Add(Portfolios = new PlazaStream(this, "COMMON_REPL"));
		allStreams.Add(Positions = new PlazaStream(this, "POS_REPL"));
		allStreams.Add(InfoFuture = new PlazaStream(this, "FUTINFO_REPL"));
		allStreams.Add(InfoOption = new PlazaStream(this, "OPTINFO_REPL"));
		allStreams.Add(MiscInfo = new PlazaStream(this, "HOLDING_REPL"));
		allStreams.Add(MarketMaking = new PlazaStream(this, "MM_REPL"));
		allStreams.Add(Clearing = new PlazaStream(this, "SESSION_REPL"));
		allStreams.Add(Index = new PlazaStream(this, "INDEX_REPL"));
		allStreams.Add(IndexLog = new PlazaStream(this, "IDXLOG_REPL"));
		allStreams.Add(Volatility = new PlazaStream(this, "VOLA_REPL"));
		allStreams.Add(VarMargin = new PlazaStream(this, "FUTMONEY_REPL"));
		allStreams.Add(Info = new PlazaStream(this, "INFO_REPL"));
		allStreams.Add(Penalty = new PlazaStream(this, "BOARD_REPL"));
		allStreams.Add(Rate = new PlazaStream(this, "CURRRATE_REPL"));
		allStreams.Add(McxTradesSpot = new PlazaStream(this, "MCT_REPL"));
		allStreams.Add(McxTradesCurrency = new PlazaStream(this, "MCTPOT_REPL"));
		allStreams.Add(McxCommonSpot = new PlazaStream(this, "MCC_REPL"));
		allStreams.Add(McxCommonCurrency = new PlazaStream(this, "MCCPOT_REPL"));
		allStreams.Add(McxAggrSpot = new PlazaStream(this, "MCA_REPL"));
		allStreams.Add(McxAggrCurrency = new PlazaStream(this, "MCAPOT_REPL"));
		allStreams.Add(McxInfoSpot = new PlazaStream(this, "MCD_REPL"));
		allStreams.Add(McxInfoCurrency = new PlazaStream(this, "MCDPOT_REPL"));

		// Copied into an array, so AllStreams keeps a fixed length after construction.
		AllStreams = [.. allStreams];

		// Only these streams follow IsFastRepl. All others keep their "_REPL" names whatever the
		// setting.
		_fastReplStreams =
		[
			TradeFuture,
			TradeOption,
			Aggregation50Future,
			Aggregation50Option,
			CommonFuture,
			CommonOption,
			OrdersLog,
			Deal
		];
	}

	/// <summary>
	/// The stream manager reads AnonymousOrdersBookInfo and AnonymousOrdersLog through this to
	/// decide the book-to-log switch and carry the log revision across it.
	/// </summary>
	internal PlazaTableRegistry GetTableRegistry() => _tableRegistry;

	private readonly PlazaTableRegistry _tableRegistry;
	private readonly PlazaStream[] _fastReplStreams;

	/// <summary>
	/// Starts false, matching the "_REPL" names given in the constructor.
	/// </summary>
	private bool _isFastRepl;

	/// <summary>
	/// Использовать поток FAST-репликации.
	/// </summary>
	public bool IsFastRepl
	{
		get => _isFastRepl;
		set
		{
			var isFastRepl = value; // из-за отладки и foreach требуется сохранить в локальную переменную

			// An unchanged value skips the rename loop. Renaming again would leave names as they
			// are anyway, since the suffix being replaced is already gone.
			if (_isFastRepl == isFastRepl)
				return;

			_isFastRepl = isFastRepl;

			// Names change in place. StartStreams reads Name when it builds config file names, so
			// a change made after start does not rename files already written.
			foreach (var s in _fastReplStreams)
			{
				// Example: "FUTTRADE_REPL" becomes "FUTTRADE_FAST" when enabled and back again
				// when disabled. Replace acts on every occurrence, so each name should carry the
				// suffix once.
				s.Name = isFastRepl ? s.Name.Replace("_REPL", "_FAST") : s.Name.Replace("_FAST", "_REPL");
			}
		}
	}
}
