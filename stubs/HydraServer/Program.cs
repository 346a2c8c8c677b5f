// Stand-in for the remote Hydra history server: the console program that runs it.
namespace HydraServer
{
	using System;
	using System.Globalization;

	/// <summary>
	/// Usage: HydraServer [port] [data file]; the port is 8000 unless given. Runs until standard input closes or a line "q" is read.
	/// </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			var port = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 8000;

			using var host = new HydraServerHost(port, args.Length > 1 ? args[1] : null);
			host.Start();
			Console.WriteLine("Hydra server stand-in listening on " + host.Address);

			string line;

			while ((line = Console.ReadLine()) != null && line.Trim() != "q")
			{
			}

			host.Stop();
			Console.WriteLine("Hydra server stand-in stopped");
		}
	}
}
