// Stand-in for the maker's Ecng.Interop library: native library loading and platform names.
namespace Ecng.Interop
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Platforms of a program.
	/// </summary>
	public enum Platforms
	{
		/// <summary>32-bit.</summary>
		x86,

		/// <summary>64-bit.</summary>
		x64,

		/// <summary>Any.</summary>
		AnyCPU,
	}

	/// <summary>
	/// Native library loading.
	/// </summary>
	public static class WinApi
	{
		/// <summary>Loads the library; zero when it cannot be loaded.</summary>
		public static IntPtr LoadLibrary(string path)
		{
			return NativeLibrary.TryLoad(path, out var handle) ? handle : IntPtr.Zero;
		}

		/// <summary>Frees the library.</summary>
		public static void FreeLibrary(IntPtr handle)
		{
			if (handle != IntPtr.Zero)
				NativeLibrary.Free(handle);
		}
	}
}
