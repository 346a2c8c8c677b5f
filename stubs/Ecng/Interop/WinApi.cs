// Stand-in for the maker's Ecng.Interop library: native library loading.
namespace Ecng.Interop
{
	using System;
	using System.Runtime.InteropServices;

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
