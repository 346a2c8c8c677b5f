/*
 * Turns a nonzero native result code into a PlazaException with the message formatted from the
 * arguments.
 */
using Ecng.Common;

using StockSharp.Plaza;

internal static class PlazaErrorExtensions
{
	public static void ThrowIfError(this uint result, string message, object[] args)
	{
		if (result != 0)
			throw new PlazaException((int)result, message.Put(args));
	}
}
