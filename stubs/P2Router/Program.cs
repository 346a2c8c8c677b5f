// Stand-in for the Plaza II gateway router: the console program that runs it.
namespace P2Router
{
	using System;
	using System.Globalization;

	/// <summary>
	/// Usage: P2Router [port] [data file]; the port is 4001 unless given, the data file p2router.txt beside the program.
	/// Runs until standard input closes or a line "q" is read.
	/// </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			var port = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 4001;

			using var host = new P2RouterHost(port, args.Length > 1 ? args[1] : null);
			host.Start();
			Console.WriteLine("P2Router stand-in listening on 127.0.0.1:{0}", port);

			string line;

			while ((line = Console.ReadLine()) != null && line.Trim() != "q")
			{
			}

			host.Stop();
			Console.WriteLine("P2Router stand-in stopped");
		}
	}
}
