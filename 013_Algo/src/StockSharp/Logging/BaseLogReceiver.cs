namespace StockSharp.Logging
{
	using System;

	using Ecng.Collections;
	using Ecng.Common;

	using StockSharp.Algo.Logging;

	/// <summary>
	/// The base of the classes that write to the log (connectors, strategies, managers).
	/// </summary>
	public abstract class BaseLogReceiver : Disposable, ILogReceiver
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BaseLogReceiver"/>.
		/// </summary>
		protected BaseLogReceiver()
		{
			Name = GetType().Name;
		}

		/// <inheritdoc />
		public virtual Guid Id { get; set; } = Guid.NewGuid();

		/// <inheritdoc />
		public virtual string Name { get; set; }

		/// <inheritdoc />
		public ILogSource Parent { get; set; }

		/// <inheritdoc />
		public bool IsLogEnabled { get; set; } = true;

		/// <summary>
		/// The lowest level written; lower messages are dropped.
		/// </summary>
		public virtual LogLevels LogLevel { get; set; } = LogLevels.Info;

		/// <inheritdoc />
		public INotifyList<ILogSource> Childs { get; } = new NotifyList<ILogSource>();

		/// <inheritdoc />
		public event Action<LogMessage> Log;

		/// <inheritdoc />
		public virtual void AddLog(LogMessage message)
		{
			if (message == null)
				throw new ArgumentNullException(nameof(message));

			if (!IsLogEnabled || message.Level < LogLevel)
				return;

			Log?.Invoke(message);
		}

		/// <inheritdoc />
		public override string ToString() => Name;
	}

	/// <summary>
	/// Helpers that write to a log receiver.
	/// </summary>
	public static partial class LogReceiverHelper
	{
		/// <summary>
		/// Write a message at the level.
		/// </summary>
		public static void AddLog(this ILogReceiver receiver, LogLevels level, string format, params object[] args)
		{
			if (receiver == null)
				throw new ArgumentNullException(nameof(receiver));

			receiver.AddLog(new LogMessage(receiver, DateTime.Now, level, args == null || args.Length == 0 ? format : format.Put(args)));
		}

		/// <summary>
		/// Write a debug message.
		/// </summary>
		public static void AddDebugLog(this ILogReceiver receiver, string format, params object[] args) => receiver.AddLog(LogLevels.Debug, format, args);

		/// <summary>
		/// Write an information message.
		/// </summary>
		public static void AddInfoLog(this ILogReceiver receiver, string format, params object[] args) => receiver.AddLog(LogLevels.Info, format, args);

		/// <summary>
		/// Log an information message made only when asked for.
		/// </summary>
		public static void AddInfoLog(this ILogReceiver receiver, Func<string> getMessage) => receiver.AddLog(LogLevels.Info, getMessage(), null);

		/// <summary>
		/// Write an error.
		/// </summary>
		public static void AddErrorLog(this ILogReceiver receiver, string format, params object[] args) => receiver.AddLog(LogLevels.Error, format, args);

		/// <summary>
		/// Write an error.
		/// </summary>
		public static void AddErrorLog(this ILogReceiver receiver, Exception error) => receiver.AddLog(LogLevels.Error, error.ToString());
	}
}
