// Stand-in for the maker's Ecng.Interop library: the machine id and platform check the project calls.
namespace Ecng.Interop
{
	using System;
	using System.Runtime.InteropServices;

	using Ecng.Common;

	/// <summary>
	/// Facts of this machine.
	/// </summary>
	public sealed class HardwareInfo
	{
		/// <summary>
		/// The instance of this machine.
		/// </summary>
		public static HardwareInfo Instance { get; } = new HardwareInfo();

		private HardwareInfo()
		{
			Id = (Environment.MachineName + "|" + RuntimeInformation.OSArchitecture + "|" + Environment.ProcessorCount).To<byte[]>().Sha256();
		}

		/// <summary>
		/// The id of this machine.
		/// </summary>
		public string Id { get; }
	}

	/// <summary>
	/// Platform helpers.
	/// </summary>
	public static class PlatformHelper
	{
		/// <summary>
		/// Whether the process runs on the platform.
		/// </summary>
		public static bool IsOSPlatform(this OSPlatform platform)
		{
			return RuntimeInformation.IsOSPlatform(platform);
		}
	}
}
