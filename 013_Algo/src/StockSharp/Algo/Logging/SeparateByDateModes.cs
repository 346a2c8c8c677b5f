namespace StockSharp.Algo.Logging
{
	using System;

	/// <summary>
	/// The types of separation logs by date.
	/// </summary>
[Serializable]
	public enum SeparateByDateModes
	{
		/// <summary>
		/// Do not separate by date.
		/// </summary>
		None,

		/// <summary>
		/// Add the date to the file name. 
		/// </summary>
		FileName,

		/// <summary>
		/// Add the date in a separate folder inside the main folder.
		/// </summary>
		SubDirectories,
	}
}
