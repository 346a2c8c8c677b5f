namespace Tests.Plaza
{
	using System;
	using System.IO;

	using P2Router;

	/// <summary>
	/// The router stand-in on a free loopback port, in a scratch folder where the gateway writes its files.
	/// </summary>
	public abstract class RouterTestBase : IDisposable
	{
		private readonly string _oldFolder = Directory.GetCurrentDirectory();

		protected RouterTestBase()
		{
			Directory.SetCurrentDirectory(Folder);
			Router = new P2RouterHost(Port);
			Router.Start();
		}

		protected string Folder { get; } = Directory.CreateTempSubdirectory("plaza").FullName;

		protected int Port { get; } = Loopback.FreePort();

		protected P2RouterHost Router { get; }

		public virtual void Dispose()
		{
			Router.Dispose();
			Directory.SetCurrentDirectory(_oldFolder);
			Directory.Delete(Folder, true);
		}
	}
}
