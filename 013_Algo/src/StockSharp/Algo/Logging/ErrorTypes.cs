namespace StockSharp.Algo.Logging
{
	using System;

	using System.Runtime.Serialization;

	/// <summary>
	/// Message types for <see cref="LogMessage.IsError"/>.
	/// </summary>
[DataContract]
	[Serializable]
	public enum ErrorTypes
	{
		/// <summary>
		/// General message.
		/// </summary>
[EnumMember]
		None,
		/// <summary>
		/// Warning.
		/// </summary>
[EnumMember]
		Warning,
		/// <summary>
		/// Error.
		/// </summary>
[EnumMember]
		Error,
	}
}
