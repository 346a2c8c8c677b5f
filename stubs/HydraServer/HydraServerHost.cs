// Stand-in for the remote Hydra history server: its WCF endpoint (SOAP 1.2 with WS-Addressing over HTTP) on 127.0.0.1, answering from a data file.
namespace HydraServer
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Net;
	using System.Runtime.Serialization;
	using System.ServiceModel;
	using System.ServiceModel.Channels;
	using System.Text;
	using System.Threading;
	using System.Xml;

	using StockSharp.Algo.History.Hydra;
	using StockSharp.BusinessEntities;

	/// <summary>
	/// Serves <see cref="IHydraServer"/> at <c>http://127.0.0.1:port/StockSharp/Hydra/Server/</c>.
	/// </summary>
	public sealed class HydraServerHost : IHydraServer, IDisposable
	{
		// The namespace WCF gives a contract that names none.
		private const string Ns = "http://tempuri.org/";
		private static readonly string[] _dataTypes = { "Trade", "MarketDepth", "OrderLogItem", "SecurityChange" };

		private readonly string _dataFile;
		private readonly HashSet<Guid> _sessions = new();
		private List<string[]> _records;
		private HttpListener _listener;

		public HydraServerHost(int port, string dataFile = null)
		{
			Address = new Uri("http://127.0.0.1:" + port + "/StockSharp/Hydra/Server/");
			_dataFile = dataFile ?? Path.Combine(Path.GetDirectoryName(typeof(HydraServerHost).Assembly.Location), "hydra.csv");
		}

		public Uri Address { get; }

		public void Start()
		{
			if (_listener != null)
				return;

			_records = File.ReadLines(_dataFile).Where(l => l.Length > 0 && l[0] != '#').Select(l => l.Split(',')).ToList();
			_listener = new HttpListener();
			_listener.Prefixes.Add(Address.ToString());
			_listener.Start();
			var listener = _listener;
			new Thread(() => Listen(listener)) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			_listener?.Close();
			_listener = null;
		}

		public void Dispose() => Stop();

		public Guid Login(string login, string password)
		{
			if (!_records.Any(r => r[0] == "U" && r[1] == login && r[2] == password))
				throw new InvalidOperationException("Wrong login or password.");

			var session = Guid.NewGuid();

			lock (_sessions)
				_sessions.Add(session);

			return session;
		}

		public Security[] GetNewSecurities(Guid sessionId, string[] securityIds)
		{
			CheckSession(sessionId);

			return _records
				.Where(r => r[0] == "S" && !securityIds.Contains(r[1], StringComparer.InvariantCultureIgnoreCase))
				.Select(r => new Security
				{
					Id = r[1],
					Code = r[2],
					Board = new ExchangeBoard { Code = r[3], Exchange = new Exchange { Name = r[3], WorkingTime = null } }, // the working periods are not sent
					Name = r[4],
					Type = Enum.Parse<StockSharp.Messages.SecurityTypes>(r[5]),
				})
				.ToArray();
		}

		public byte[] GetSecuritiesData(Guid sessionId, string[] securityIds, DateTime date)
		{
			CheckSession(sessionId);

			var day = date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
			var stream = new MemoryStream();
			var writer = new BinaryWriter(stream);

			// For each security and data type: a present flag (1 byte), then the data (Int32 length and bytes).
			foreach (var id in securityIds)
			{
				foreach (var type in _dataTypes)
				{
					var record = _records.FirstOrDefault(r => r[0] == "D" && r[1].Equals(id, StringComparison.InvariantCultureIgnoreCase) && r[2] == day && r[3] == type);
					writer.Write(record != null);

					if (record != null)
					{
						var data = Encoding.UTF8.GetBytes(record[4]);
						writer.Write(data.Length);
						writer.Write(data);
					}
				}
			}

			writer.Flush();
			return stream.ToArray();
		}

		private void CheckSession(Guid sessionId)
		{
			lock (_sessions)
			{
				if (!_sessions.Contains(sessionId))
					throw new InvalidOperationException("Unknown session.");
			}
		}

		private void Listen(HttpListener listener)
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;

				try
				{
					context = listener.GetContext();
				}
				catch (Exception ex) when (ex is HttpListenerException || ex is ObjectDisposedException || ex is InvalidOperationException)
				{
					return;
				}

				try
				{
					Answer(context);
				}
				catch (Exception ex) when (ex is HttpListenerException || ex is IOException || ex is XmlException)
				{
					context.Response.Abort();
				}
			}
		}

		// Reads the operation's parameters from the request body, calls it on this object and writes the
		// reply (or a SOAP fault for an error) with the action <c>…Response</c> and RelatesTo the request.
		private void Answer(HttpListenerContext context)
		{
			var version = MessageVersion.Soap12WSAddressing10;
			var request = Message.CreateMessage(XmlDictionaryReader.CreateTextReader(context.Request.InputStream, XmlDictionaryReaderQuotas.Max), int.MaxValue, version);
			var action = request.Headers.Action;
			var operation = typeof(IHydraServer).GetMethod(action.Substring(action.LastIndexOf('/') + 1));
			Message reply;

			try
			{
				if (operation == null)
					throw new InvalidOperationException("Unknown action " + action);

				var body = request.GetReaderAtBodyContents();
				body.ReadStartElement(operation.Name, Ns);
				var args = operation.GetParameters().Select(p => new DataContractSerializer(p.ParameterType, p.Name, Ns).ReadObject(body)).ToArray();
				var result = operation.Invoke(this, args);
				reply = Message.CreateMessage(version, action + "Response", new Body(w =>
				{
					w.WriteStartElement(operation.Name + "Response", Ns);
					new DataContractSerializer(operation.ReturnType, operation.Name + "Result", Ns).WriteObject(w, result);
					w.WriteEndElement();
				}));
			}
			catch (Exception ex)
			{
				var error = ex is System.Reflection.TargetInvocationException { InnerException: not null } ? ex.InnerException : ex;
				reply = Message.CreateMessage(version, "http://www.w3.org/2005/08/addressing/soap/fault", new Body(w =>
				{
					const string envelope = "http://www.w3.org/2003/05/soap-envelope";
					w.WriteStartElement("Fault", envelope);
					w.WriteStartElement("Code", envelope);
					w.WriteStartElement("Value", envelope);
					w.WriteQualifiedName("Sender", envelope);
					w.WriteEndElement();
					w.WriteEndElement();
					w.WriteStartElement("Reason", envelope);
					w.WriteStartElement("Text", envelope);
					w.WriteAttributeString("xml", "lang", null, "en");
					w.WriteString(error.Message);
					w.WriteEndElement();
					w.WriteEndElement();
					w.WriteEndElement();
				}));
				context.Response.StatusCode = 500;
			}

			reply.Headers.RelatesTo = request.Headers.MessageId;
			context.Response.ContentType = "application/soap+xml; charset=utf-8";

			using (var writer = XmlDictionaryWriter.CreateTextWriter(context.Response.OutputStream, Encoding.UTF8, false))
				reply.WriteMessage(writer);

			context.Response.Close();
		}

		private sealed class Body : BodyWriter
		{
			private readonly Action<XmlDictionaryWriter> _write;

			public Body(Action<XmlDictionaryWriter> write)
				: base(true)
			{
				_write = write;
			}

			protected override void OnWriteBodyContents(XmlDictionaryWriter writer) => _write(writer);
		}
	}
}
