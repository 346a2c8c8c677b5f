// Stand-in for the QUIK terminal's Lua FIX server: the instruments and accounts of the data file and their market state.
namespace QuikTerminal
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;

	/// <summary>
	/// An instrument the terminal serves, with its book and price walk.
	/// </summary>
	internal sealed class Instrument
	{
		public const int Depth = 5;
		private const int _spread = 5;
		private const int _range = 4;

		private long _startTicks;
		private long _bidTicks;

		public string Code;
		public string Board;
		public string Type;
		public decimal Price;
		public decimal PriceStep;
		public decimal StepPrice;
		public decimal Strike;
		public string OptionType;
		public string Expiry;
		public decimal Volatility;
		public string Underlying;
		public decimal OpenInterest;

		public string Id => Code + "@" + Board;

		public decimal Bid => _bidTicks * PriceStep;

		public decimal Ask => (_bidTicks + _spread) * PriceStep;

		public void Init()
		{
			_startTicks = Math.Max(1, (long)Math.Floor(Price / PriceStep) - 2);
			_bidTicks = _startTicks;
		}

		/// <summary>
		/// Move the book by -2..+2 price steps, kept within a few steps of the start so that prices stay near the data file's.
		/// </summary>
		public void Move(Random random)
		{
			var ticks = _bidTicks + random.Next(-2, 3);
			_bidTicks = Math.Clamp(ticks, Math.Max(1, _startTicks - _range), _startTicks + _range);
		}

		/// <summary>
		/// A trade price: at the bid or the ask, or about one time in ten 1..3 steps outside them.
		/// </summary>
		public decimal TradePrice(Random random)
		{
			var buy = random.Next(2) == 0;

			if (random.Next(10) != 0)
				return buy ? Ask : Bid;

			var shift = random.Next(1, 4) * PriceStep;

			if (buy || Bid - shift <= 0)
				return Ask + shift;

			return Bid - shift;
		}
	}

	/// <summary>
	/// A trading account with its money.
	/// </summary>
	internal sealed class Account
	{
		public string Name;
		public decimal Money;
	}

	/// <summary>
	/// Reads securities.csv: kind,code,board,type,price,priceStep,stepPrice,strike,optionType,expiry,volatility,underlying,openInterest.
	/// </summary>
	internal static class DataFile
	{
		public static void Load(string path, List<Instrument> instruments, List<Account> accounts)
		{
			var lines = File.ReadAllLines(path);

			for (var i = 1; i < lines.Length; i++)
			{
				if (lines[i].Trim().Length == 0)
					continue;

				var c = lines[i].Split(',');

				if (c[0] == "acc")
				{
					accounts.Add(new Account { Name = c[1], Money = Dec(c[4]) });
					continue;
				}

				var instrument = new Instrument
				{
					Code = c[1],
					Board = c[2],
					Type = c[3],
					Price = Dec(c[4]),
					PriceStep = Dec(c[5]),
					StepPrice = Dec(c[6]),
					Strike = Dec(c[7]),
					OptionType = c[8],
					Expiry = c[9],
					Volatility = Dec(c[10]),
					Underlying = c[11],
					OpenInterest = Dec(c[12]),
				};

				instrument.Init();
				instruments.Add(instrument);
			}
		}

		private static decimal Dec(string text)
		{
			return text.Length == 0 ? 0 : decimal.Parse(text, CultureInfo.InvariantCulture);
		}
	}
}
