// Stand-in for an FTP server: serves a folder, read only, on 127.0.0.1 (login, TYPE, PASV, NLST, RETR).
namespace FtpHost
{
	using System;
	using System.IO;
	using System.Linq;
	using System.Net;
	using System.Net.Sockets;
	using System.Text;
	using System.Threading;

	/// <summary>
	/// Serves the files below <see cref="Folder"/>: any login is accepted; names listings and downloads go over passive data connections.
	/// </summary>
	public sealed class FtpServerHost : IDisposable
	{
		private readonly int _port;
		private TcpListener _listener;

		/// <param name="folder">The folder served as the root "/".</param>
		/// <param name="port">The control port; 0 takes a free one (see <see cref="Port"/>).</param>
		public FtpServerHost(string folder, int port)
		{
			Folder = Path.GetFullPath(folder);
			_port = port;
		}

		public string Folder { get; }

		/// <summary>The control port listened on.</summary>
		public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

		public void Start()
		{
			if (_listener != null)
				return;

			_listener = new TcpListener(IPAddress.Loopback, _port);
			_listener.Start();
			var listener = _listener;
			new Thread(() => Accept(listener)) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			_listener?.Stop();
		}

		public void Dispose() => Stop();

		private void Accept(TcpListener listener)
		{
			try
			{
				while (true)
				{
					var client = listener.AcceptTcpClient();
					new Thread(() => Serve(client)) { IsBackground = true }.Start();
				}
			}
			catch (SocketException)
			{
				// the listener was stopped
			}
			catch (ObjectDisposedException)
			{
			}
			catch (InvalidOperationException)
			{
				// stopped before the first accept
			}
		}

		private void Serve(TcpClient client)
		{
			TcpListener passive = null;

			try
			{
				using (client)
				{
					var stream = client.GetStream();
					var reader = new StreamReader(stream, Encoding.UTF8);
					var writer = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\r\n", AutoFlush = true };
					writer.WriteLine("220 FTP stand-in ready");

					string line;

					while ((line = reader.ReadLine()) != null)
					{
						var space = line.IndexOf(' ');
						var command = (space < 0 ? line : line.Substring(0, space)).ToUpperInvariant();
						var argument = space < 0 ? string.Empty : line.Substring(space + 1);

						switch (command)
						{
							case "USER":
								writer.WriteLine("331 Password required");
								break;
							case "PASS":
								writer.WriteLine("230 Logged in");
								break;
							case "TYPE":
								writer.WriteLine("200 Type set");
								break;
							case "PASV":
								passive?.Stop();
								passive = new TcpListener(IPAddress.Loopback, 0);
								passive.Start();
								var port = ((IPEndPoint)passive.LocalEndpoint).Port;
								writer.WriteLine("227 Entering Passive Mode (127,0,0,1,{0},{1})", port / 256, port % 256);
								break;
							case "NLST":
							case "RETR":
								var path = Resolve(argument);
								byte[] data = null;

								if (command == "NLST" && Directory.Exists(path))
									data = Encoding.UTF8.GetBytes(string.Concat(Directory.EnumerateFileSystemEntries(path).Select(e => Path.GetFileName(e) + "\r\n").OrderBy(n => n)));
								else if (command == "RETR" && File.Exists(path))
									data = File.ReadAllBytes(path);

								if (data == null)
									writer.WriteLine("550 No such file or folder");
								else if (passive == null)
									writer.WriteLine("425 Use PASV first");
								else
								{
									writer.WriteLine("150 Opening data connection");

									using (var dataClient = passive.AcceptTcpClient())
										dataClient.GetStream().Write(data);

									writer.WriteLine("226 Transfer complete");
								}

								passive?.Stop();
								passive = null;
								break;
							case "QUIT":
								writer.WriteLine("221 Bye");
								return;
							default:
								writer.WriteLine("502 Command not implemented");
								break;
						}
					}
				}
			}
			catch (IOException)
			{
				// the client went away
			}
			finally
			{
				passive?.Stop();
			}
		}

		// The local path of an FTP path (either slash), or null when it leaves the folder.
		private string Resolve(string path)
		{
			var full = Path.GetFullPath(Path.Combine(Folder, path.Replace('\\', '/').TrimStart('/')));
			return full == Folder || full.StartsWith(Folder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar) ? full : null;
		}
	}
}
