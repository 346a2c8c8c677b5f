namespace StockSharp.Plaza
{
	using System;
	using System.Linq;
	using System.Net;

	using Ecng.Common;

	/// <summary>
	/// What the connection threads of an adapter share: the gateway library and the adapter's
	/// connection settings, read when a thread starts.
	/// </summary>
	internal sealed class PlazaConnectionContext : Disposable
	{
		private sealed class Settings : IConnectionSettings
		{
			public EndPoint Address;
			public string AppName;
			public bool UseLocalProtocol;
			public IStreamSession Connection;

			EndPoint IConnectionSettings.GetAddress() => Address;
			string IConnectionSettings.GetAppName() => AppName;
			IStreamSession IConnectionSettings.GetConnection() => Connection;
			string IConnectionSettings.GetLocalIp() => null;
			bool IConnectionSettings.IsIPv6() => UseLocalProtocol;
		}

		private readonly PlazaMessageAdapter _adapter;
		private readonly object _sync = new object();
		private ITransactionConnector _connector;

		public PlazaConnectionContext(PlazaMessageAdapter adapter)
		{
			_adapter = adapter ?? throw new ArgumentNullException(nameof(adapter));
		}

		/// <summary>
		/// Errors of the connection threads.
		/// </summary>
		public event Action<Exception> Error;

		/// <summary>
		/// The poll period of the threads.
		/// </summary>
		public TimeSpan PollTimeOut => _adapter.PollTimeOut;

		/// <summary>
		/// The processors for the given number of stream threads.
		/// </summary>
		public int[] GetProcessorCoreRightForStreams(int count)
		{
			return CPUManager.ExecutingCPUs.Take(count).ToArray();
		}

		/// <summary>
		/// The gateway library (CGate or the COM gateway, as the adapter says at the first start) and
		/// the thread's own connection to it.
		/// </summary>
		public IConnectionSettings Connect(out ITransactionConnector connector)
		{
			lock (_sync)
			{
				CheckDisposed();

				if (_connector == null)
					_connector = _adapter.IsCGate ? new CGateBootstrap() : new ConnectionFactory();

				connector = _connector;
			}

			var settings = new Settings { Address = _adapter.Address, AppName = _adapter.AppName, UseLocalProtocol = _adapter.UseLocalProtocol };
			settings.Connection = connector.CreateSession(settings);
			return settings;
		}

		/// <summary>
		/// Passes an error of a thread on.
		/// </summary>
		public void RaiseError(Exception error)
		{
			Error?.Invoke(error);
		}

		protected override void DisposeManaged()
		{
			lock (_sync)
				_connector?.Dispose();

			base.DisposeManaged();
		}
	}
}
