namespace Tests
{
	using System.Net;
	using System.Net.Sockets;

	internal static class Loopback
	{
		/// <summary>A port of 127.0.0.1 that nothing listens on now.</summary>
		public static int FreePort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}
	}
}
