namespace StockSharp.Fix
{
	using System;
	using System.IO;
	using System.Net;
	using System.Security;
	using System.Threading.Tasks;

	using Ecng.Common;

	using QuickFix;
	using QuickFix.Fields;
	using QuickFix.Logger;
	using QuickFix.Store;
	using QuickFix.Transport;

	using StockSharp.Logging;

	using Message = StockSharp.Messages.Message;
	using MessageAdapter = StockSharp.Messages.MessageAdapter;
	using ConnectMessage = StockSharp.Messages.ConnectMessage;
	using DisconnectMessage = StockSharp.Messages.DisconnectMessage;

	/// <summary>
	/// Dialects of FIX servers.
	/// </summary>
	public enum FixDialects
	{
		/// <summary>
		/// Plain FIX 4.4.
		/// </summary>
		Default,

		/// <summary>
		/// The QUIK terminal's Lua FIX server.
		/// </summary>
		Quik,
	}

	/// <summary>
	/// The base of adapters that speak FIX 4.4 as an initiator over one session.
	/// </summary>
	public abstract class FixMessageAdapter : MessageAdapter, IApplication
	{
		private SocketInitiator _initiator;
		private SessionID _sessionId;
		private bool _isLoggedOn;
		private bool _isLoggingOn;

		/// <summary>
		/// Initializes a new instance of the <see cref="FixMessageAdapter"/>.
		/// </summary>
		protected FixMessageAdapter(IdGenerator transactionIdGenerator)
			: base(transactionIdGenerator)
		{
		}

		/// <summary>
		/// The login (Username).
		/// </summary>
		public string Login { get; set; }

		/// <summary>
		/// The password.
		/// </summary>
		public SecureString Password { get; set; }

		/// <summary>
		/// The server address.
		/// </summary>
		public EndPoint Address { get; set; }

		/// <summary>
		/// The server's comp id.
		/// </summary>
		public string TargetCompId { get; set; }

		/// <summary>
		/// The client's comp id.
		/// </summary>
		public string SenderCompId { get; set; }

		/// <summary>
		/// The server's dialect.
		/// </summary>
		public FixDialects Dialect { get; set; }

		/// <summary>
		/// The heartbeat interval.
		/// </summary>
		public TimeSpan HeartbeatInterval { get; set; } = TimeSpan.FromSeconds(30);

		/// <inheritdoc />
		protected override void OnSendInMessage(Message message)
		{
			switch (message)
			{
				case ConnectMessage:
					Start();
					break;
				case DisconnectMessage:
					Stop();
					SendOutMessage(new DisconnectMessage());
					break;
				default:
					OnSendFixMessage(message);
					break;
			}
		}

		/// <summary>
		/// Turn an in-message into FIX and send it.
		/// </summary>
		protected abstract void OnSendFixMessage(Message message);

		/// <summary>
		/// Handle an application message of the server.
		/// </summary>
		protected abstract void OnFixMessage(QuickFix.Message message);

		/// <summary>
		/// Called after the logon.
		/// </summary>
		protected virtual void OnLoggedOn()
		{
		}

		/// <summary>
		/// Send a FIX message to the server.
		/// </summary>
		protected void Send(QuickFix.Message message)
		{
			if (!_isLoggedOn || !Session.SendToTarget(message, _sessionId))
				throw new InvalidOperationException("The FIX session is not connected.");
		}

		private void Start()
		{
			if (_initiator != null)
				return;

			var (host, port) = Address switch
			{
				IPEndPoint ip => (ip.Address.ToString(), ip.Port),
				DnsEndPoint dns => (dns.Host, dns.Port),
				_ => throw new InvalidOperationException("No server address."),
			};

			var dictionary = Path.Combine(AppContext.BaseDirectory, "FIX44.xml");

			var config = $@"[DEFAULT]
ConnectionType=initiator
ReconnectInterval=5
NonStopSession=Y
HeartBtInt={(int)HeartbeatInterval.TotalSeconds}
UseDataDictionary=Y
DataDictionary={dictionary}
ValidateUserDefinedFields=N
ValidateFieldsOutOfOrder=N
AllowUnknownMsgFields=Y
AllowUnknownEnumValues=Y
ResetOnLogon=Y
SocketConnectHost={host}
SocketConnectPort={port}

[SESSION]
BeginString=FIX.4.4
SenderCompID={SenderCompId}
TargetCompID={TargetCompId}
";

			var settings = new SessionSettings(new StringReader(config));
			_isLoggingOn = true;
			_initiator = new SocketInitiator(this, new MemoryStoreFactory(), settings, new NullLogFactory());
			_initiator.Start();
		}

		private void Stop()
		{
			var initiator = _initiator;
			_initiator = null;
			_isLoggedOn = _isLoggingOn = false;
			initiator?.Stop(true);
			initiator?.Dispose();
		}

		void IApplication.OnCreate(SessionID sessionID)
		{
			_sessionId = sessionID;
		}

		void IApplication.OnLogon(SessionID sessionID)
		{
			_isLoggedOn = true;
			_isLoggingOn = false;
			this.AddInfoLog("Logged on to {0}.", Address);
			SendOutMessage(new ConnectMessage());
			OnLoggedOn();
		}

		void IApplication.OnLogout(SessionID sessionID)
		{
			if (!_isLoggedOn)
				return;

			_isLoggedOn = false;
			this.AddInfoLog("Logged out of {0}.", Address);
		}

		void IApplication.ToAdmin(QuickFix.Message message, SessionID sessionID)
		{
			if (message.Header.GetString(Tags.MsgType) != MsgType.LOGON)
				return;

			message.SetField(new Username(Login ?? string.Empty));
			message.SetField(new QuickFix.Fields.Password(Password == null ? string.Empty : Password.To<string>()));
		}

		void IApplication.FromAdmin(QuickFix.Message message, SessionID sessionID)
		{
			if (!_isLoggingOn || message.Header.GetString(Tags.MsgType) != MsgType.LOGOUT)
				return;

			_isLoggingOn = false;

			// A logout before the logon is a refused logon: report it and stop retrying.
			var text = message.IsSetField(Tags.Text) ? message.GetString(Tags.Text) : "Logon refused.";
			Task.Run(Stop);
			SendOutMessage(new ConnectMessage { Error = new InvalidOperationException(text.Replace("{", "(").Replace("}", ")")) });
		}

		void IApplication.ToApp(QuickFix.Message message, SessionID sessionID)
		{
		}

		void IApplication.FromApp(QuickFix.Message message, SessionID sessionID)
		{
			try
			{
				OnFixMessage(message);
			}
			catch (Exception ex)
			{
				this.AddErrorLog(ex);
				SendOutError(ex);
			}
		}

		/// <inheritdoc />
		protected override void DisposeManaged()
		{
			Stop();
			base.DisposeManaged();
		}
	}
}
