// Stand-in for LumiSoft.Net's FTP client: login, name listing and download in passive mode.
namespace LumiSoft.Net.FTP.Client
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Net.Sockets;
	using System.Text;

	/// <summary>
	/// An entry of a folder listing.
	/// </summary>
	public class FTP_ListItem
	{
		/// <summary>The bare name of the entry.</summary>
		public string Name { get; internal set; }
	}

	/// <summary>
	/// A client of an FTP server.
	/// </summary>
	public class FTP_Client : IDisposable
	{
		private TcpClient _client;
		private StreamReader _reader;
		private StreamWriter _writer;

		/// <summary>Connects and reads the greeting.</summary>
		public void Connect(string host, int port)
		{
			_client = new TcpClient(host, port);
			var stream = _client.GetStream();
			_reader = new StreamReader(stream, Encoding.UTF8);
			_writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
			Expect(ReadReply(), '2');
		}

		/// <summary>Logs in.</summary>
		public void Authenticate(string userName, string password)
		{
			var reply = Send("USER " + userName);

			if (reply.StartsWith("3"))
				reply = Send("PASS " + password);

			Expect(reply, '2');
			Expect(Send("TYPE I"), '2');
		}

		/// <summary>Lists the names in a folder.</summary>
		public FTP_ListItem[] GetList(string path)
		{
			var stream = new MemoryStream();
			Transfer("NLST " + path, stream);

			return Encoding.UTF8.GetString(stream.ToArray())
				.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(n => new FTP_ListItem { Name = Path.GetFileName(n.TrimEnd('/')) })
				.ToArray();
		}

		/// <summary>Downloads a file into the stream.</summary>
		public void GetFile(string path, Stream stream)
		{
			Transfer("RETR " + path, stream);
		}

		private void Transfer(string command, Stream target)
		{
			var reply = Send("PASV");
			Expect(reply, '2');

			var numbers = reply.Substring(reply.IndexOf('(') + 1).Split(')')[0].Split(',').Select(int.Parse).ToArray();

			using (var data = new TcpClient(string.Join(".", numbers.Take(4)), numbers[4] * 256 + numbers[5]))
			{
				Expect(Send(command), '1');
				data.GetStream().CopyTo(target);
			}

			Expect(ReadReply(), '2');
		}

		private string Send(string command)
		{
			_writer.WriteLine(command);
			return ReadReply();
		}

		private string ReadReply()
		{
			var line = _reader.ReadLine() ?? throw new IOException("The FTP server closed the connection.");

			if (line.Length > 3 && line[3] == '-')
			{
				var end = line.Substring(0, 3) + " ";
				string next;

				do
				{
					next = _reader.ReadLine() ?? throw new IOException("The FTP server closed the connection.");
				}
				while (!next.StartsWith(end));
			}

			return line;
		}

		private static void Expect(string reply, char kind)
		{
			if (reply.Length == 0 || reply[0] != kind)
				throw new IOException(reply);
		}

		/// <summary>Says goodbye and closes the connection.</summary>
		public void Dispose()
		{
			if (_client == null)
				return;

			_writer.WriteLine("QUIT");
			_client.Dispose();
			_client = null;
		}
	}
}
