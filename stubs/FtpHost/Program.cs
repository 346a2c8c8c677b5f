// Stand-in for an FTP server: the console program that runs it.
namespace FtpHost
{
	using System;
	using System.Globalization;

	/// <summary>
	/// Usage: FtpHost [port] [folder]; port 2121 and the current folder unless given.
	/// Runs until standard input closes or a line "q" is read.
	/// </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			var port = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 2121;

			using var host = new FtpServerHost(args.Length > 1 ? args[1] : Environment.CurrentDirectory, port);
			host.Start();
			Console.WriteLine("FTP stand-in serving {0} on 127.0.0.1:{1}", host.Folder, host.Port);

			string line;

			while ((line = Console.ReadLine()) != null && line.Trim() != "q")
			{
			}

			host.Stop();
			Console.WriteLine("FTP stand-in stopped");
		}
	}
}
