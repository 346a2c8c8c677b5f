/*
 * Chooses the 64-bit or 32-bit implementation of four gateway interfaces, depending on whether the
 * current process runs as 64-bit.
 */
using System;

internal static class ImplementationFactory
{
	/// <summary>
	/// This is read once at type initialization, so every factory call returns the same variant for
	/// the process lifetime.
	/// </summary>
	private static readonly bool _use32Bit = !Environment.Is64BitProcess;

	public static ISessionSettings CreateTransport()
	{
		if (!_use32Bit)
		{
			ISessionSettings crt = new TableSetAdapter();
			return crt;
		}
		else
			return new TableSettings();
	}

	public static IPlazaStream CreateSession()
	{
		if (!_use32Bit)
		{
			IPlazaStream crt = new DataStreamAdapter64();
			return crt;
		}
		else
			return new DataStreamAdapter();
	}

	public static IGatewayConnection CreateEncoder()
	{
		if (!_use32Bit)
		{
			IGatewayConnection crt = new ConnectionMta64();
			return crt;
		}
		else
			return new ConnectionMta32();
	}

	public static IMessageFactory CreateDecoder()
	{
		if (!_use32Bit)
		{
			IMessageFactory crt = new MessageFactoryAdapter();
			return crt;
		}
		else
			return new MessageFactoryAdapter2();
	}
}
