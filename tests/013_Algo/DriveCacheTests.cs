namespace Tests.Algo
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;

	using Ecng.Serialization;

	using StockSharp.Algo.Storages;

	using Xunit;

	// The drive editor (016 DriveComboBoxEditor add/edit/remove) works on these calls.
	public class DriveCacheTests : IDisposable
	{
		private readonly string _dir = Directory.CreateTempSubdirectory().FullName;

		public void Dispose() => Directory.Delete(_dir, true);

		[Fact]
		public void AddEditRemoveAndPersist()
		{
			var file = Path.Combine(_dir, "drives.txt");
			var cache = new DriveCache(file, _dir);
			var created = new List<IMarketDataDrive>();
			var deleted = new List<IMarketDataDrive>();
			cache.NewDriveCreated += created.Add;
			cache.DriveDeleted += deleted.Add;

			var local = cache.GetDrive(Path.Combine(_dir, "data"));
			var remote = cache.GetDrive("127.0.0.1:8000");

			Assert.IsType<RemoteMarketDataDrive>(remote);
			Assert.Same(local, cache.GetDrive(Path.Combine(_dir, "data") + Path.DirectorySeparatorChar));
			Assert.Equal(new[] { local, remote }, created);

			var edited = local.Clone();
			cache.GetDrive(edited.Path).Load(edited.Save());
			Assert.Equal(3, cache.Drives.Count());

			cache.DeleteDrive(cache.DefaultDrive);
			cache.DeleteDrive(local);
			Assert.Equal(new[] { local }, deleted);

			cache.Update();
			var reread = new DriveCache(file, _dir);
			Assert.Equal(new[] { _dir, "127.0.0.1:8000" }, reread.Drives.Select(d => d.Path));
		}
	}
}
