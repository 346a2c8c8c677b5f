namespace StockSharp.Messages
{
	using System;

	/// <summary>
	/// The id of a security: its code and board.
	/// </summary>
	public struct SecurityId : IEquatable<SecurityId>
	{
		/// <summary>
		/// The security code.
		/// </summary>
		public string SecurityCode { get; set; }

		/// <summary>
		/// The board code.
		/// </summary>
		public string BoardCode { get; set; }

		/// <summary>
		/// The id of the source system, if any.
		/// </summary>
		public object Native { get; set; }

		/// <summary>
		/// The full code of the security in the Plaza system.
		/// </summary>
		public string Plaza { get; set; }

		/// <inheritdoc />
		public bool Equals(SecurityId other) => SecurityCode == other.SecurityCode && BoardCode == other.BoardCode;

		/// <inheritdoc />
		public override bool Equals(object obj) => obj is SecurityId id && Equals(id);

		/// <inheritdoc />
		public override int GetHashCode() => HashCode.Combine(SecurityCode, BoardCode);

		/// <inheritdoc />
		public override string ToString() => SecurityCode + "@" + BoardCode;
	}
}
