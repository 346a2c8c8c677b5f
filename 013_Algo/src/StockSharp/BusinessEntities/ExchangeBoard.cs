namespace StockSharp.BusinessEntities
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// A board of an exchange. One process-wide registry holds every board by its code.
	/// </summary>
	public class ExchangeBoard
	{
		private static readonly Dictionary<string, ExchangeBoard> _boards = new Dictionary<string, ExchangeBoard>(StringComparer.InvariantCultureIgnoreCase);

		/// <summary>
		/// The board code.
		/// </summary>
		public string Code { get; set; }

		/// <summary>
		/// The exchange.
		/// </summary>
		public Exchange Exchange { get; set; }

		/// <summary>
		/// The Moscow exchange's stock board.
		/// </summary>
		public static readonly ExchangeBoard Micex = GetBoard("MICEX", c => new ExchangeBoard { Code = c, Exchange = new Exchange { Name = "MICEX" } });

		/// <summary>
		/// The Moscow exchange's derivatives board.
		/// </summary>
		public static readonly ExchangeBoard Forts = GetBoard("FORTS", c => new ExchangeBoard { Code = c, Exchange = new Exchange { Name = "RTS" } });

		/// <summary>
		/// The board with the code; made by <paramref name="create"/> and kept when it is new.
		/// </summary>
		public static ExchangeBoard GetBoard(string code, Func<string, ExchangeBoard> create)
		{
			if (code == null)
				throw new ArgumentNullException(nameof(code));

			lock (_boards)
			{
				if (!_boards.TryGetValue(code, out var board))
				{
					if (create == null)
						return null;

					_boards.Add(code, board = create(code));
				}

				return board;
			}
		}

		/// <inheritdoc />
		public override string ToString() => Code;
	}
}
