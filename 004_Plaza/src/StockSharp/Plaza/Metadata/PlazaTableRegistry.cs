/*
 * Builds the catalogue of replicable tables once, in its constructor. It first creates the column
 * and stream registries. It then makes each table from a description, a stream, a column set and
 * the security types it covers, storing the table by id in _tables and in its own property.
 * Several tables share one stream, so selected tables do not map one to one onto streams. Once the
 * catalogue is complete, it fixes the aggregation groups and the default set. SelectedTables
 * starts as a copy of the defaults, which callers may then change.
 */
namespace StockSharp.Plaza.Metadata
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Ecng.Collections;

	using StockSharp.Messages;

	/// <summary>
	/// The tables the adapter can replicate, each on its stream, and the tables selected.
	/// </summary>
	public class PlazaTableRegistry
	{
		/// <summary>
		/// Keyed by PlazaTable.Id. It backs the indexer and AllTables, and Add throws
		/// ArgumentException if two tables produce the same id.
		/// </summary>
		private readonly Dictionary<string, PlazaTable> _tables = new Dictionary<string, PlazaTable>();

		/// <summary>
		/// Initializes a new instance of the <see cref="PlazaTableRegistry"/>.
		/// </summary>
		public PlazaTableRegistry()
		{
			ColumnRegistry = new PlazaColumnRegistry();
			// The stream registry receives this registry while every table property is still null.
			// Anything it reads from the registry during its own construction sees no tables.
			StreamRegistry = new PlazaStreamRegistry(this);

			var c = ColumnRegistry;
			var s = StreamRegistry;
			// Shorthands for the two security types used most often in the calls below.
			const SecurityTypes fut = SecurityTypes.Future, opt = SecurityTypes.Option;

			// Each Add call uses the property's own name as the description, so the two always
			// match.
			TradeFuture = Add(nameof(TradeFuture), s.TradeFuture, c.TradeFuture, fut);
			// TradeFuture and OrdersLogFuture share one stream, just as the two option tables
			// share the option trade stream.
			OrdersLogFuture = Add(nameof(OrdersLogFuture), s.TradeFuture, c.OrdersLogFuture, fut);
			TradeOption = Add(nameof(TradeOption), s.TradeOption, c.TradeOption, opt);
			OrdersLogOption = Add(nameof(OrdersLogOption), s.TradeOption, c.OrdersLogOption, opt);
			AnonymousOrdersLog = Add(nameof(AnonymousOrdersLog), s.OrdersLog, c.AnonymousOrdersLog, fut, opt);
			AnonymousOrdersBook = Add(nameof(AnonymousOrdersBook), s.OrdersBook, c.AnonymousOrdersBook, fut, opt);
			AnonymousOrdersBookInfo = Add(nameof(AnonymousOrdersBookInfo), s.OrdersBook, c.AnonymousOrdersBookInfo, fut, opt);
			// The deal table and the two MCX index tables get new column sets made here, with
			// their table names given inline, instead of sets from ColumnRegistry.
			AnonymousDeal = Add(nameof(AnonymousDeal), s.Deal, new PlazaAnonymousDealColumns("deal"), fut, opt);
			CommonFuture = Add(nameof(CommonFuture), s.CommonFuture, c.CommonFuture, fut);
			CommonOption = Add(nameof(CommonOption), s.CommonOption, c.CommonOption, opt);
			Aggregation5Future = Add(nameof(Aggregation5Future), s.Aggregation5Future, c.Aggregation5Future, fut);
			Aggregation5Option = Add(nameof(Aggregation5Option), s.Aggregation5Option, c.Aggregation5Option, opt);
			Aggregation20Future = Add(nameof(Aggregation20Future), s.Aggregation20Future, c.Aggregation20Future, fut);
			Aggregation20Option = Add(nameof(Aggregation20Option), s.Aggregation20Option, c.Aggregation20Option, opt);
			Aggregation50Future = Add(nameof(Aggregation50Future), s.Aggregation50Future, c.Aggregation50Future, fut);
			Aggregation50Option = Add(nameof(Aggregation50Option), s.Aggregation50Option, c.Aggregation50Option, opt);
			SessionContentsFuture = Add(nameof(SessionContentsFuture), s.InfoFuture, c.SessionContentsFuture, fut);
			SessionContentsOption = Add(nameof(SessionContentsOption), s.InfoOption, c.SessionContentsOption, opt);
			// Session, portfolios and positions each cover both futures and options, so each
			// appears once rather than once per security type.
			Session = Add(nameof(Session), s.Clearing, c.Session, fut, opt);
			Portfolios = Add(nameof(Portfolios), s.Portfolios, c.Portfolios, fut, opt);
			Positions = Add(nameof(Positions), s.Positions, c.Positions, fut, opt);
			// Both variation margin tables use the same stream.
			VarMarginFuture = Add(nameof(VarMarginFuture), s.VarMargin, c.VarMarginFuture, fut);
			VarMarginOption = Add(nameof(VarMarginOption), s.VarMargin, c.VarMarginOption, opt);
			Index = Add(nameof(Index), s.Index, c.Index, SecurityTypes.Index);
			IndexLog = Add(nameof(IndexLog), s.IndexLog, c.IndexLog, SecurityTypes.Index);
			Volatility = Add(nameof(Volatility), s.Volatility, c.Volatility, opt);
			UsdOnline = Add(nameof(UsdOnline), s.Rate, c.UsdOnline, SecurityTypes.Currency);
			McxSecuritiesSpot = Add(nameof(McxSecuritiesSpot), s.McxInfoSpot, c.McxSecuritiesSpot, SecurityTypes.Stock);
			McxSecuritiesCurrency = Add(nameof(McxSecuritiesCurrency), s.McxInfoCurrency, c.McxSecuritiesCurrency, SecurityTypes.Currency);
			// The spot index table shares its stream with McxSecuritiesSpot, and the currency
			// index table shares its stream with McxSecuritiesCurrency.
			McxIndexSpot = Add(nameof(McxIndexSpot), s.McxInfoSpot, new PlazaMcxIndexColumns("indexes"), SecurityTypes.Index);
			McxIndexCurrency = Add(nameof(McxIndexCurrency), s.McxInfoCurrency, new PlazaMcxIndexColumns("indexes"), SecurityTypes.Index);
			McxCommonSpot = Add(nameof(McxCommonSpot), s.McxCommonSpot, c.McxCommonSpot, SecurityTypes.Stock);
			McxCommonCurrency = Add(nameof(McxCommonCurrency), s.McxCommonCurrency, c.McxCommonCurrency, SecurityTypes.Currency);
			McxTradesSpot = Add(nameof(McxTradesSpot), s.McxTradesSpot, c.McxTradesSpot, SecurityTypes.Stock);
			McxTradesCurrency = Add(nameof(McxTradesCurrency), s.McxTradesCurrency, c.McxTradesCurrency, SecurityTypes.Currency);
			McxOrderBookSpot = Add(nameof(McxOrderBookSpot), s.McxAggrSpot, c.McxOrderBookSpot, SecurityTypes.Stock);
			McxOrderBookCurrency = Add(nameof(McxOrderBookCurrency), s.McxAggrCurrency, c.McxOrderBookCurrency, SecurityTypes.Currency);

			// These are arrays behind ICollection, so Add or Remove on them throws
			// NotSupportedException because arrays have a fixed size.
			AggregationFutures = new[] { Aggregation5Future, Aggregation20Future, Aggregation50Future };
			AggregationOptions = new[] { Aggregation5Option, Aggregation20Option, Aggregation50Option };

			// Thirteen tables. None of the anonymous, aggregation, index, volatility, rate or MCX
			// tables is among them.
			DefaultTables = new[]
			{
				SessionContentsFuture, SessionContentsOption, Session, CommonFuture, CommonOption, TradeFuture, TradeOption,
				OrdersLogFuture, OrdersLogOption, Portfolios, Positions, VarMarginFuture, VarMarginOption,
			};

			// SelectedTables already exists here because property initializers run before the
			// constructor body. Being a set, it holds each default once even if a default is added
			// again later.
			SelectedTables.AddRange(DefaultTables);
		}

		/// <summary>
		/// securityTypes records which security types the table serves. A duplicate id stops
		/// construction with the exception from Dictionary.Add.
		/// </summary>
		private PlazaTable Add(string description, PlazaStream stream, PlazaColumns columns, params SecurityTypes[] securityTypes)
		{
			var table = new PlazaTable(description, stream, columns, securityTypes);
			_tables.Add(table.Id, table);
			return table;
		}

		/// <summary>
		/// The table with the id; an unknown id throws.
		/// </summary>
		/// <param name="id">The table id (<see cref="PlazaTable.Id"/>).</param>
		public PlazaTable this[string id] => _tables[id];

		/// <summary>
		/// The column sets.
		/// </summary>
		public PlazaColumnRegistry ColumnRegistry { get; private set; }

		/// <summary>
		/// The streams.
		/// </summary>
		public PlazaStreamRegistry StreamRegistry { get; private set; }

		/// <summary>
		/// All tables.
		/// </summary>
		public IEnumerable<PlazaTable> AllTables => _tables.Values;

		/// <summary>
		/// The tables selected by default.
		/// </summary>
		public IEnumerable<PlazaTable> DefaultTables { get; private set; }

		/// <summary>
		/// The selected tables (each once).
		/// </summary>
		public ISynchronizedCollection<PlazaTable> SelectedTables { get; } = new SynchronizedSet<PlazaTable>();

		/// <summary>
		/// The futures aggregation tables.
		/// </summary>
		public ICollection<PlazaTable> AggregationFutures { get; private set; }

		/// <summary>
		/// The options aggregation tables.
		/// </summary>
		public ICollection<PlazaTable> AggregationOptions { get; private set; }

#pragma warning disable 1591
		/// <summary>
		/// Each property is assigned once in the constructor; the private setters keep code outside
		/// the class from swapping a table.
		/// </summary>
		public PlazaTable TradeFuture { get; private set; }
		public PlazaTable TradeOption { get; private set; }
		public PlazaTable OrdersLogFuture { get; private set; }
		public PlazaTable OrdersLogOption { get; private set; }
		public PlazaTable AnonymousOrdersLog { get; private set; }
		public PlazaTable AnonymousOrdersBook { get; private set; }
		public PlazaTable AnonymousOrdersBookInfo { get; private set; }
		public PlazaTable AnonymousDeal { get; private set; }
		public PlazaTable CommonFuture { get; private set; }
		public PlazaTable CommonOption { get; private set; }
		public PlazaTable Aggregation5Future { get; private set; }
		public PlazaTable Aggregation5Option { get; private set; }
		public PlazaTable Aggregation20Future { get; private set; }
		public PlazaTable Aggregation20Option { get; private set; }
		public PlazaTable Aggregation50Future { get; private set; }
		public PlazaTable Aggregation50Option { get; private set; }
		public PlazaTable SessionContentsFuture { get; private set; }
		public PlazaTable SessionContentsOption { get; private set; }
		public PlazaTable Session { get; private set; }
		public PlazaTable Portfolios { get; private set; }
		public PlazaTable Positions { get; private set; }
		public PlazaTable VarMarginFuture { get; private set; }
		public PlazaTable VarMarginOption { get; private set; }
		public PlazaTable Index { get; private set; }
		public PlazaTable IndexLog { get; private set; }
		public PlazaTable Volatility { get; private set; }
		public PlazaTable UsdOnline { get; private set; }
		public PlazaTable McxSecuritiesSpot { get; private set; }
		public PlazaTable McxSecuritiesCurrency { get; private set; }
		public PlazaTable McxIndexSpot { get; private set; }
		public PlazaTable McxIndexCurrency { get; private set; }
		public PlazaTable McxCommonSpot { get; private set; }
		public PlazaTable McxCommonCurrency { get; private set; }
		public PlazaTable McxTradesSpot { get; private set; }
		public PlazaTable McxTradesCurrency { get; private set; }
		public PlazaTable McxOrderBookSpot { get; private set; }
		public PlazaTable McxOrderBookCurrency { get; private set; }
#pragma warning restore 1591
	}
}
