namespace StockSharp.Plaza
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// States of a session contents row; <see cref="Finished"/> rows are skipped.
	/// </summary>
	public enum ContentsState
	{
		/// <summary>
		/// The instrument's trading has ended.
		/// </summary>
		Finished = 4,
	}

	/// <summary>
	/// Transaction names that <see cref="TransactionHelper"/> sets the side for.
	/// </summary>
	public static class TransactionNames
	{
		/// <summary>
		/// Futures order registration.
		/// </summary>
		public const string Simple = "RegisterOrderSync";

		/// <summary>
		/// Option order registration.
		/// </summary>
		public const string JustOne = "RegisterOptionOrderSync";

		/// <summary>
		/// Futures group cancel (despite the name; the side may be empty).
		/// </summary>
		public const string ReplaceSingle = "DeleteOrderGroupSync";

		/// <summary>
		/// Option group cancel (despite the name; the side may be empty).
		/// </summary>
		public const string Replace = "DeleteOptionOrderGroupSync";
	}

	/// <summary>
	/// The kind of a connection thread.
	/// </summary>
	public enum GroupKind
	{
		/// <summary>
		/// Transaction pipe.
		/// </summary>
		Pipe,

		/// <summary>
		/// Data streams.
		/// </summary>
		Stream,
	}

	/// <summary>
	/// Processors the connection threads run on.
	/// </summary>
	public static class CPUManager
	{
		/// <summary>
		/// The processor ids, repeated without end, so that any number of threads gets one each.
		/// </summary>
		public static IEnumerable<int> ExecutingCPUs
		{
			get
			{
				while (true)
				{
					for (var i = 0; i < Environment.ProcessorCount; i++)
						yield return i;
				}
			}
		}
	}

	/// <summary>
	/// The transaction router of a <see cref="PlazaTrader"/>.
	/// </summary>
	public class PlazaRouter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PlazaRouter"/>.
		/// </summary>
		/// <param name="trader">The connector.</param>
		public PlazaRouter(PlazaTrader trader)
		{
			if (trader == null)
				throw new ArgumentNullException(nameof(trader));
		}
	}

	/// <summary>
	/// Files the gateway libraries need. Their contents are not in the repository: the texts are
	/// empty and the libraries have no bytes.
	/// </summary>
	internal static class ConfigTemplates
	{
		public static string GetMainConfig() => string.Empty;
		public static string GetAuxConfig() => string.Empty;
		public static string GetAssemblyConfig() => string.Empty;
		public static string GetPlazaConfig() => string.Empty;
		public static byte[] GetDependency1x64() => Array.Empty<byte>();
		public static byte[] GetDependency2x64() => Array.Empty<byte>();
		public static byte[] GetDependency3x64() => Array.Empty<byte>();
		public static byte[] GetDependency4x64() => Array.Empty<byte>();
		public static byte[] GetDependency5x64() => Array.Empty<byte>();
		public static byte[] GetCGateLibraryx64() => Array.Empty<byte>();
		public static byte[] GetDependency1x86() => Array.Empty<byte>();
		public static byte[] GetDependency2x86() => Array.Empty<byte>();
		public static byte[] GetDependency3x86() => Array.Empty<byte>();
		public static byte[] GetDependency4x86() => Array.Empty<byte>();
		public static byte[] GetDependency5x86() => Array.Empty<byte>();
		public static byte[] GetCGateLibraryx86() => Array.Empty<byte>();
	}
}
