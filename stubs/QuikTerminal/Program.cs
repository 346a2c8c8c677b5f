// Stand-in for the QUIK terminal's Lua FIX server: the console program that runs it.
namespace QuikTerminal
{
	using System;
	using System.Globalization;
	using System.IO;
	using System.Runtime.InteropServices;
	using System.Threading;

	/// <summary>
	/// Usage: QuikTerminal [port] [--folder DIR]. Runs until standard input closes, a line "q" is read, Ctrl+C or SIGTERM.
	/// </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			var port = 5001;
			string folder = null;

			for (var i = 0; i < args.Length; i++)
			{
				if (args[i] == "--folder" && i + 1 < args.Length)
					folder = args[++i];
				else
					port = int.Parse(args[i], CultureInfo.InvariantCulture);
			}

			if (folder != null)
			{
				Directory.CreateDirectory(folder);
				File.WriteAllText(Path.Combine(folder, "lua_fix.ini"), "Address=127.0.0.1:" + port + Environment.NewLine);
			}

			var stop = new ManualResetEventSlim(false);

			Console.CancelKeyPress += (s, e) =>
			{
				e.Cancel = true;
				stop.Set();
			};

			using var sigterm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c =>
			{
				c.Cancel = true;
				stop.Set();
			});

			using var host = new QuikTerminalHost(port);
			host.Start();
			Console.WriteLine("QUIK terminal stand-in listening on 127.0.0.1:" + port);

			new Thread(() =>
			{
				string line;

				while ((line = Console.ReadLine()) != null && line.Trim() != "q")
				{
				}

				stop.Set();
			}) { IsBackground = true }.Start();

			stop.Wait();
			host.Stop();
			Console.WriteLine("QUIK terminal stand-in stopped");
		}
	}
}
