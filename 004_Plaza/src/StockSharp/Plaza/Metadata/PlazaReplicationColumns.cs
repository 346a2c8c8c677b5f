namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// Таблица "bond_isin" (только колонки репликации).
	/// </summary>
	public class PlazaBondIsinFutureColumns : PlazaColumns
	{
		internal PlazaBondIsinFutureColumns()
			: base("bond_isin")
		{
		}
	}

	/// <summary>
	/// Таблица "bond_nkd" (только колонки репликации).
	/// </summary>
	public class PlazaBondNkdFutureColumns : PlazaColumns
	{
		internal PlazaBondNkdFutureColumns()
			: base("bond_nkd")
		{
		}
	}

	/// <summary>
	/// Таблица "bond_nom" (только колонки репликации).
	/// </summary>
	public class PlazaBondNominalFutureColumns : PlazaColumns
	{
		internal PlazaBondNominalFutureColumns()
			: base("bond_nom")
		{
		}
	}

	/// <summary>
	/// Таблица "bond_registry" (только колонки репликации).
	/// </summary>
	public class PlazaBondRegistryFutureColumns : PlazaColumns
	{
		internal PlazaBondRegistryFutureColumns()
			: base("bond_registry")
		{
		}
	}

	/// <summary>
	/// Таблица "fut_sess_contents" (только колонки репликации).
	/// </summary>
	public class PlazaFutureColumns : PlazaColumns
	{
		internal PlazaFutureColumns()
			: base("fut_sess_contents")
		{
		}
	}

	/// <summary>
	/// Таблица "money_clearing" (только колонки репликации).
	/// </summary>
	public class PlazaClearingMoneyColumns : PlazaColumns
	{
		internal PlazaClearingMoneyColumns()
			: base("money_clearing")
		{
		}
	}

	/// <summary>
	/// Таблица "base_contracts_params" (только колонки репликации).
	/// </summary>
	public class PlazaBaseContractsParamsColumns : PlazaColumns
	{
		internal PlazaBaseContractsParamsColumns()
			: base("base_contracts_params")
		{
		}
	}

	/// <summary>
	/// Таблица "broker_params" (только колонки репликации).
	/// </summary>
	public class PlazaBrokerParamsColumns : PlazaColumns
	{
		internal PlazaBrokerParamsColumns()
			: base("broker_params")
		{
		}
	}

	/// <summary>
	/// Таблица "client_params" (только колонки репликации).
	/// </summary>
	public class PlazaClientParamsColumns : PlazaColumns
	{
		internal PlazaClientParamsColumns()
			: base("client_params")
		{
		}
	}

	/// <summary>
	/// Таблица "currency" (только колонки репликации).
	/// </summary>
	public class PlazaMcxCurrencySpotColumns : PlazaColumns
	{
		internal PlazaMcxCurrencySpotColumns()
			: base("currency")
		{
		}
	}

	/// <summary>
	/// Таблица "currency" (только колонки репликации).
	/// </summary>
	public class PlazaMcxCurrencyCurrencyColumns : PlazaColumns
	{
		internal PlazaMcxCurrencyCurrencyColumns()
			: base("currency")
		{
		}
	}

	/// <summary>
	/// Таблица "boards" (только колонки репликации).
	/// </summary>
	public class PlazaMcxBoardsSpotColumns : PlazaColumns
	{
		internal PlazaMcxBoardsSpotColumns()
			: base("boards")
		{
		}
	}

	/// <summary>
	/// Таблица "boards" (только колонки репликации).
	/// </summary>
	public class PlazaMcxBoardsCurrencyColumns : PlazaColumns
	{
		internal PlazaMcxBoardsCurrencyColumns()
			: base("boards")
		{
		}
	}

	/// <summary>
	/// Таблица "markets" (только колонки репликации).
	/// </summary>
	public class PlazaMcxMarketsSpotColumns : PlazaColumns
	{
		internal PlazaMcxMarketsSpotColumns()
			: base("markets")
		{
		}
	}

	/// <summary>
	/// Таблица "markets" (только колонки репликации).
	/// </summary>
	public class PlazaMcxMarketsCurrencyColumns : PlazaColumns
	{
		internal PlazaMcxMarketsCurrencyColumns()
			: base("markets")
		{
		}
	}

	/// <summary>
	/// Таблица "bcmessages" (только колонки репликации).
	/// </summary>
	public class PlazaMcxBcMessagesSpotColumns : PlazaColumns
	{
		internal PlazaMcxBcMessagesSpotColumns()
			: base("bcmessages")
		{
		}
	}

	/// <summary>
	/// Таблица "secsettlecode" (только колонки репликации).
	/// </summary>
	public class PlazaMcxSecSettleCodeSpotColumns : PlazaColumns
	{
		internal PlazaMcxSecSettleCodeSpotColumns()
			: base("secsettlecode")
		{
		}
	}

	/// <summary>
	/// Таблица "secsettlecode" (только колонки репликации).
	/// </summary>
	public class PlazaMcxSecSettleCodeCurrencyColumns : PlazaColumns
	{
		internal PlazaMcxSecSettleCodeCurrencyColumns()
			: base("secsettlecode")
		{
		}
	}
}
