// Stand-in for DTN's IQConnect client: the console program that runs it.
namespace IQConnect
{
	using System;
	using System.Globalization;

	/// <summary>
	/// Usage: IQConnect [level1 port] [lookup port] [level2 port] [data file]; the ports are 5009, 9100 and 9200 unless given.
	/// Runs until standard input closes or a line "q" is read.
	/// </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			int Port(int i, int port) => args.Length > i ? int.Parse(args[i], CultureInfo.InvariantCulture) : port;

			using var host = new IQConnectHost(Port(0, 5009), Port(1, 9100), Port(2, 9200), args.Length > 3 ? args[3] : null);
			host.Start();
			Console.WriteLine("IQConnect stand-in listening on 127.0.0.1: Level1 {0}, lookup {1}, Level2 {2}", Port(0, 5009), Port(1, 9100), Port(2, 9200));

			string line;

			while ((line = Console.ReadLine()) != null && line.Trim() != "q")
			{
			}

			host.Stop();
			Console.WriteLine("IQConnect stand-in stopped");
		}
	}
}
