namespace StockSharp.Logging
{
	using System;
	using System.Collections.Generic;
	using System.IO;

	using Ecng.Collections;
	using Ecng.Common;

	using StockSharp.Algo.Logging;

	/// <summary>
	/// Passes the messages of its sources to each of its listeners.
	/// </summary>
	public class LogManager : Disposable
	{
		private readonly NotifyList<ILogSource> _sources = new NotifyList<ILogSource>();

		/// <summary>
		/// Initializes a new instance of the <see cref="LogManager"/>.
		/// </summary>
		public LogManager()
		{
			_sources.Added += s => s.Log += OnLog;
			_sources.Removed += s => s.Log -= OnLog;

			_sources.Add(Application);
			_sources.Add(new UnhandledExceptionSource());
		}

		/// <summary>
		/// The source of the application's own messages (one of <see cref="Sources"/>).
		/// </summary>
		public ILogReceiver Application { get; } = new ApplicationReceiver();

		/// <summary>
		/// Whether messages not yet written are dropped on dispose (messages are written at once here, so none are pending).
		/// </summary>
		public bool ClearPendingOnDispose { get; set; } = true;

		/// <summary>
		/// The sources; an added source's messages go to the listeners.
		/// </summary>
		public ICollection<ILogSource> Sources => _sources;

		/// <summary>
		/// The listeners.
		/// </summary>
		public ICollection<ILogListener> Listeners { get; } = new SynchronizedList<ILogListener>();

		private void OnLog(LogMessage message)
		{
			foreach (var listener in Listeners)
				listener.WriteMessage(message);
		}

		/// <inheritdoc />
		protected override void DisposeManaged()
		{
			foreach (var source in _sources)
				source.Log -= OnLog;

			base.DisposeManaged();
		}
	}

	/// <summary>
	/// The source of the application's own messages.
	/// </summary>
	class ApplicationReceiver : BaseLogReceiver
	{
		public ApplicationReceiver()
		{
			Name = "App";
		}
	}

	/// <summary>
	/// Logs the exceptions no code caught, as errors.
	/// </summary>
	public class UnhandledExceptionSource : BaseLogReceiver
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UnhandledExceptionSource"/>.
		/// </summary>
		public UnhandledExceptionSource()
		{
			AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
		}

		private void OnUnhandledException(object sender, UnhandledExceptionEventArgs e) => this.AddErrorLog(e.ExceptionObject.ToString());

		/// <inheritdoc />
		protected override void DisposeManaged()
		{
			AppDomain.CurrentDomain.UnhandledException -= OnUnhandledException;
			base.DisposeManaged();
		}
	}

	/// <summary>
	/// Appends each message as a line to a file.
	/// </summary>
	public class FileLogListener : ILogListener
	{
		private readonly object _lock = new object();
		private readonly string _fileName;

		/// <summary>
		/// Initializes a new instance of the <see cref="FileLogListener"/>.
		/// </summary>
		public FileLogListener(string fileName)
		{
			if (fileName == null)
				throw new ArgumentNullException(nameof(fileName));

			_fileName = fileName;
		}

		/// <summary>
		/// The folder of the file; made when missing.
		/// </summary>
		public string LogDirectory { get; set; }

		/// <inheritdoc />
		public void WriteMessage(LogMessage message)
		{
			var path = Path.Combine(LogDirectory ?? string.Empty, _fileName);

			lock (_lock)
			{
				if (!LogDirectory.IsEmpty())
					Directory.CreateDirectory(LogDirectory);

				File.AppendAllText(path, message + Environment.NewLine);
			}
		}
	}
}
