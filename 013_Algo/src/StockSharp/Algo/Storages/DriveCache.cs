namespace StockSharp.Algo.Storages
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Net;

	using Ecng.Common;
	using Ecng.Serialization;

	/// <summary>
	/// A place market data are stored: a folder, or a remote server as host:port.
	/// </summary>
	public interface IMarketDataDrive : Ecng.Serialization.IPersistable
	{
		/// <summary>
		/// The folder, or host:port of a remote drive.
		/// </summary>
		string Path { get; }
	}

	/// <summary>
	/// A drive in a local folder.
	/// </summary>
	public class LocalMarketDataDrive : IMarketDataDrive
	{
		/// <summary>
		/// A drive in the current folder.
		/// </summary>
		public LocalMarketDataDrive()
			: this(Directory.GetCurrentDirectory())
		{
		}

		/// <summary>
		/// A drive in the folder.
		/// </summary>
		public LocalMarketDataDrive(string path)
		{
			if (path == null)
				throw new ArgumentNullException(nameof(path));

			Path = path;
		}

		/// <inheritdoc />
		public string Path { get; set; }

		/// <inheritdoc />
		public void Load(SettingsStorage storage) => Path = storage.GetValue<string>(nameof(Path));

		/// <inheritdoc />
		public void Save(SettingsStorage storage) => storage.SetValue(nameof(Path), Path);

		/// <inheritdoc />
		public override string ToString() => Path;
	}

	/// <summary>
	/// A drive on a remote server.
	/// </summary>
	public class RemoteMarketDataDrive : IMarketDataDrive
	{
		/// <summary>
		/// A drive with no address yet.
		/// </summary>
		public RemoteMarketDataDrive()
		{
		}

		/// <summary>
		/// A drive at the server's address.
		/// </summary>
		public RemoteMarketDataDrive(EndPoint address)
		{
			if (address == null)
				throw new ArgumentNullException(nameof(address));

			Address = address;
		}

		/// <summary>
		/// The server's address.
		/// </summary>
		public EndPoint Address { get; set; }

		/// <inheritdoc />
		public string Path => Address.To<string>();

		/// <inheritdoc />
		public void Load(SettingsStorage storage) => Address = storage.GetValue<string>(nameof(Path)).To<EndPoint>();

		/// <inheritdoc />
		public void Save(SettingsStorage storage) => storage.SetValue(nameof(Path), Path);

		/// <inheritdoc />
		public override string ToString() => Path;
	}

	/// <summary>
	/// The drives in use, kept in a settings file.
	/// </summary>
	public class DriveCache
	{
		private readonly List<IMarketDataDrive> _drives = new List<IMarketDataDrive>();
		private readonly string _fileName;

		/// <summary>
		/// A cache kept in the file (read when it exists), with the default drive in the given folder.
		/// </summary>
		public DriveCache(string fileName, string defaultPath)
		{
			if (fileName == null)
				throw new ArgumentNullException(nameof(fileName));

			if (defaultPath == null)
				throw new ArgumentNullException(nameof(defaultPath));

			_fileName = fileName;
			DefaultDrive = new LocalMarketDataDrive(defaultPath);
			_drives.Add(DefaultDrive);

			if (!File.Exists(fileName))
				return;

			foreach (var path in File.ReadAllLines(fileName).Where(l => !l.IsEmpty()))
				GetDrive(path);
		}

		/// <summary>
		/// Raised when a drive is made.
		/// </summary>
		public event Action<IMarketDataDrive> NewDriveCreated;

		/// <summary>
		/// Raised when a drive is removed.
		/// </summary>
		public event Action<IMarketDataDrive> DriveDeleted;

		/// <summary>
		/// The drives.
		/// </summary>
		public IEnumerable<IMarketDataDrive> Drives
		{
			get { lock (_drives) return _drives.ToArray(); }
		}

		/// <summary>
		/// The default drive.
		/// </summary>
		public IMarketDataDrive DefaultDrive { get; }

		private static bool IsRemote(string path) => !path.Contains(System.IO.Path.DirectorySeparatorChar) && !path.Contains(System.IO.Path.AltDirectorySeparatorChar) && IPEndPoint.TryParse(path, out var ep) && ep.Port != 0;

		/// <summary>
		/// The drive of the path (a folder, or host:port); made when missing.
		/// </summary>
		public IMarketDataDrive GetDrive(string path)
		{
			if (path.IsEmpty())
				throw new ArgumentNullException(nameof(path));

			IMarketDataDrive drive;

			lock (_drives)
			{
				var remote = IsRemote(path);
				drive = _drives.FirstOrDefault(d => remote
					? d is RemoteMarketDataDrive && d.Path.To<EndPoint>().Equals(path.To<EndPoint>())
					: d is LocalMarketDataDrive && d.Path.ComparePaths(path));

				if (drive != null)
					return drive;

				drive = remote ? new RemoteMarketDataDrive(path.To<EndPoint>()) : new LocalMarketDataDrive(path);
				_drives.Add(drive);
			}

			NewDriveCreated?.Invoke(drive);
			return drive;
		}

		/// <summary>
		/// Removes the drive; the default one stays.
		/// </summary>
		public void DeleteDrive(IMarketDataDrive drive)
		{
			if (drive == null)
				throw new ArgumentNullException(nameof(drive));

			if (drive == DefaultDrive)
				return;

			lock (_drives)
			{
				if (!_drives.Remove(drive))
					return;
			}

			DriveDeleted?.Invoke(drive);
		}

		/// <summary>
		/// Writes the drives' paths into the file.
		/// </summary>
		public void Update() => File.WriteAllLines(_fileName, Drives.Where(d => d != DefaultDrive).Select(d => d.Path));
	}
}
