namespace Tests
{
	using System;
	using System.Net;

	using QuikTerminal;

	/// <summary>
	/// Starts the QUIK terminal stand-in on a free loopback port and stops it.
	/// </summary>
	public sealed class QuikStandIn : IDisposable
	{
		public QuikStandIn()
		{
			Port = Loopback.FreePort();

			Host = new QuikTerminalHost(Port);
			Host.Start();
		}

		public int Port { get; }

		public QuikTerminalHost Host { get; }

		public EndPoint Address => new IPEndPoint(IPAddress.Loopback, Port);

		public void Dispose() => Host.Dispose();
	}
}
