namespace Ecng.Trading.BusinessEntities
{
	using System;

	/// <summary>
	/// Торгуемый инструмент.
	/// </summary>
	public class Security : TradingEntity
	{
		private string _id;
		private string _code;
		private string _name;
		private string _shortName;
		private string _class;
		private int _decimals;
		private int _minLotSize;
		private double _minStepSize;
		private double _minStepPrice;
		private double _openPrice;
		private double _highPrice;
		private double _lowPrice;
		private double _closePrice;
		private double _minPrice;
		private double _maxPrice;
		private double _marginBuy;
		private double _marginSell;
		private SecurityTypes _type;
		private SecurityStates _state;
		private Exchange _exchange;
		private DateTime? _expiryDate;
		private Trade _lastTrade = new Trade();
		private Quote _bestBid = new Quote();
		private Quote _bestAsk = new Quote();
		private ITrader _trader;

		/// <summary>
		/// Идентификатор инструмента.
		/// </summary>
		public string Id
		{
			get { return _id; }
			set { Set(ref _id, value, nameof(Id)); }
		}

		/// <summary>
		/// Код инструмента.
		/// </summary>
		public string Code
		{
			get { return _code; }
			set { Set(ref _code, value, nameof(Code)); }
		}

		/// <summary>
		/// Название.
		/// </summary>
		public string Name
		{
			get { return _name; }
			set { Set(ref _name, value, nameof(Name)); }
		}

		/// <summary>
		/// Краткое название.
		/// </summary>
		public string ShortName
		{
			get { return _shortName; }
			set { Set(ref _shortName, value, nameof(ShortName)); }
		}

		/// <summary>
		/// Класс инструмента.
		/// </summary>
		public string Class
		{
			get { return _class; }
			set { Set(ref _class, value, nameof(Class)); }
		}

		/// <summary>
		/// Количество знаков после запятой в цене.
		/// </summary>
		public int Decimals
		{
			get { return _decimals; }
			set { Set(ref _decimals, value, nameof(Decimals)); }
		}

		/// <summary>
		/// Размер лота.
		/// </summary>
		public int MinLotSize
		{
			get { return _minLotSize; }
			set { Set(ref _minLotSize, value, nameof(MinLotSize)); }
		}

		/// <summary>
		/// Минимальный шаг цены.
		/// </summary>
		public double MinStepSize
		{
			get { return _minStepSize; }
			set { Set(ref _minStepSize, value, nameof(MinStepSize)); }
		}

		/// <summary>
		/// Стоимость шага цены.
		/// </summary>
		public double MinStepPrice
		{
			get { return _minStepPrice; }
			set { Set(ref _minStepPrice, value, nameof(MinStepPrice)); }
		}

		/// <summary>
		/// Цена открытия.
		/// </summary>
		public double OpenPrice
		{
			get { return _openPrice; }
			set { Set(ref _openPrice, value, nameof(OpenPrice)); }
		}

		/// <summary>
		/// Максимальная цена.
		/// </summary>
		public double HighPrice
		{
			get { return _highPrice; }
			set { Set(ref _highPrice, value, nameof(HighPrice)); }
		}

		/// <summary>
		/// Минимальная цена.
		/// </summary>
		public double LowPrice
		{
			get { return _lowPrice; }
			set { Set(ref _lowPrice, value, nameof(LowPrice)); }
		}

		/// <summary>
		/// Цена закрытия.
		/// </summary>
		public double ClosePrice
		{
			get { return _closePrice; }
			set { Set(ref _closePrice, value, nameof(ClosePrice)); }
		}

		/// <summary>
		/// Нижний предел цены.
		/// </summary>
		public double MinPrice
		{
			get { return _minPrice; }
			set { Set(ref _minPrice, value, nameof(MinPrice)); }
		}

		/// <summary>
		/// Верхний предел цены.
		/// </summary>
		public double MaxPrice
		{
			get { return _maxPrice; }
			set { Set(ref _maxPrice, value, nameof(MaxPrice)); }
		}

		/// <summary>
		/// Гарантийное обеспечение на покупку.
		/// </summary>
		public double MarginBuy
		{
			get { return _marginBuy; }
			set { Set(ref _marginBuy, value, nameof(MarginBuy)); }
		}

		/// <summary>
		/// Гарантийное обеспечение на продажу.
		/// </summary>
		public double MarginSell
		{
			get { return _marginSell; }
			set { Set(ref _marginSell, value, nameof(MarginSell)); }
		}

		/// <summary>
		/// Тип инструмента.
		/// </summary>
		public SecurityTypes Type
		{
			get { return _type; }
			set { Set(ref _type, value, nameof(Type)); }
		}

		/// <summary>
		/// Состояние торгов.
		/// </summary>
		public SecurityStates State
		{
			get { return _state; }
			set { Set(ref _state, value, nameof(State)); }
		}

		/// <summary>
		/// Биржа.
		/// </summary>
		public Exchange Exchange
		{
			get { return _exchange; }
			set { Set(ref _exchange, value, nameof(Exchange)); }
		}

		/// <summary>
		/// Дата экспирации.
		/// </summary>
		public DateTime? ExpiryDate
		{
			get { return _expiryDate; }
			set { Set(ref _expiryDate, value, nameof(ExpiryDate)); }
		}

		/// <summary>
		/// Последняя сделка.
		/// </summary>
		public Trade LastTrade
		{
			get { return _lastTrade; }
			set { Set(ref _lastTrade, value, nameof(LastTrade)); }
		}

		/// <summary>
		/// Лучшая покупка.
		/// </summary>
		public Quote BestBid
		{
			get { return _bestBid; }
			set { Set(ref _bestBid, value, nameof(BestBid)); }
		}

		/// <summary>
		/// Лучшая продажа.
		/// </summary>
		public Quote BestAsk
		{
			get { return _bestAsk; }
			set { Set(ref _bestAsk, value, nameof(BestAsk)); }
		}

		/// <summary>
		/// Шлюз, через который получен инструмент.
		/// </summary>
		public ITrader Trader
		{
			get { return _trader; }
			set { Set(ref _trader, value, nameof(Trader)); }
		}

		/// <summary>
		/// Лучшие покупка и продажа.
		/// </summary>
		public MarketDepthPair BestPair
		{
			get { return new MarketDepthPair(BestBid, BestAsk); }
		}

		/// <summary>
		/// Идентификатор инструмента.
		/// </summary>
		public override string ToString()
		{
			return Id;
		}
	}
}
