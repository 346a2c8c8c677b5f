/*
 * Fetches market data from a remote server over WCF. A channel factory is built lazily and logs in
 * on first use, keeping the returned session id, which every request then passes along.
 * GetNewSecurities sends the ids the caller already has and returns the server's reply.
 * GetSecuritiesData sends a list of ids and a date, then unpacks one binary stream into byte
 * arrays per security and per type. Nothing touches the network until the first request, and
 * disposal closes the factory only if it was built.
 */
namespace StockSharp.Algo.History.Hydra
{
	using System;
	using System.Collections.Generic;
	using System.ServiceModel;
	using System.ServiceModel.Channels;
	using System.ServiceModel.Description;
	using System.Linq;
	using System.IO;

	using Ecng.Common;
	using Ecng.Net;
	using Ecng.Serialization;

	using StockSharp.Algo.Storages;
	using StockSharp.BusinessEntities;

	/// <summary>
	/// The client for requesting market data from the server.
	/// </summary>
	public class HydraClient : Disposable
	{
		/// <summary>
		/// The order of these types matters: GetSecuritiesData reads each security's flags and
		/// arrays by walking this array, so it must match the order the stream carries them in.
		/// </summary>
		private readonly Type[] _supportedTypes;
		private readonly Lazy<ChannelFactory<IHydraServer>> _factory;
		private Guid _sessionId;

		/// <summary>
		/// Initializes a new instance of the <see cref="HydraClient"/>.
		/// </summary>
		/// <remarks>
		/// The server address <c>http://stocksharp.com:8000/StockSharp/Hydra/Server/</c> will be used.
		/// </remarks>
		public HydraClient()
			: this("http://stocksharp.com:8000/StockSharp/Hydra/Server/".To<Uri>())
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="HydraClient"/>.
		/// </summary>
		/// <param name="address">Server address.</param>
		public HydraClient(Uri address)
		{
			if (address == null)
				throw new ArgumentNullException("address");

			Address = address;

			_supportedTypes = new[]
			{
				typeof(Trade),
				typeof(MarketDepth),
				typeof(OrderLogItem),
				typeof(SecurityChange)
			};

			// Building the factory waits for the first request, and the initializer also logs in,
			// so _sessionId holds a value only after Value has been read once.
			_factory = new Lazy<ChannelFactory<IHydraServer>>(() =>
			{
				// Message size and array length are raised to about two billion so large replies
				// are not rejected by the default limits, and the ten-minute send timeout allows
				// long transfers.
				var wsHttpBinding = new WSHttpBinding
				{
					MaxReceivedMessageSize = 2000000000L,
					ReaderQuotas = { MaxArrayLength = 2000000000 },
					Security = { Mode = SecurityMode.None },
					SendTimeout = TimeSpan.FromMinutes(10),
				};

				var factory = new ChannelFactory<IHydraServer>(wsHttpBinding, new EndpointAddress(Address));

				// MaxItemsInObjectGraph is lifted on every operation that has a data contract
				// behavior, so the serializer does not refuse large object graphs.
				foreach (var operation in factory.Endpoint.Contract.Operations)
				{
					var dataContractBehavior = operation.Behaviors[typeof(DataContractSerializerOperationBehavior)] as DataContractSerializerOperationBehavior;

					if (dataContractBehavior != null)
					{
						dataContractBehavior.MaxItemsInObjectGraph = Int32.MaxValue;
					}
				}

				// This login runs while the factory is being created, so any call that reads
				// _sessionId must first go through _factory.Value, as the methods below do.
				_sessionId = factory.Invoke(s => s.Login(ServerCredentials.Instance.Login, ServerCredentials.Instance.Password));

				return factory;
			});
		}

		/// <summary>
		/// Server address.
		/// </summary>
		public Uri Address { get; private set; }

		/// <summary>
		/// Получить новые инструменты.
		/// </summary>
		/// <param name="securities">Уже имеющиеся инструменты, для которых новые инструменты не будут загружаться.</param>
		/// <returns>Новые инструменты.</returns>
		public IEnumerable<Security> GetNewSecurities(IEnumerable<Security> securities)
		{
			// _factory.Value is evaluated before the lambda runs, so the login has finished and
			// _sessionId is set when it is read; only the ids of the given securities are sent.
			return _factory.Value.Invoke(s => s.GetNewSecurities(_sessionId, securities.Select(sec => sec.Id).ToArray()));
		}

		/// <summary>
		/// Получить рыночные данные по инструментам.
		/// </summary>
		/// <param name="securities">Инструменты, для которых необходимо загрузить данные.</param>
		/// <param name="date">Дата загружаемых данных.</param>
		/// <returns>Инструменты и <see cref="Array"/> сообщений на эту дату.</returns>
		public IDictionary<Security, IDictionary<Type, byte[]>> GetSecuritiesData(Security[] securities, DateTime date)
		{
			if (securities == null)
				throw new ArgumentNullException("securities");

			if (securities.Length == 0)
				throw new ArgumentOutOfRangeException("securities", securities.Length, "Missing securities.");

			// Ids are compared case-insensitively, so two securities whose ids differ only in
			// case, such as "Ab" and "AB", are rejected as duplicates.
			var duplicatedSec = securities.GroupBy(s => s.Id.ToUpperInvariant()).FirstOrDefault(g => g.Count() > 1);
			if (duplicatedSec != null)
				throw new ArgumentException("Duplicated security id {0}".Put(duplicatedSec.Key), "securities");

			// The reply is one sequential stream, and the loop below reads it assuming the
			// securities appear in the same order as the ids sent.
			var parts = _factory.Value.Invoke(s => s.GetSecuritiesData(_sessionId, securities.Select(sec => sec.Id).ToArray(), date)).To<Stream>();

			var dict = new Dictionary<Security, IDictionary<Type, byte[]>>();

			foreach (var security in securities)
			{
				var packed = new Dictionary<Type, byte[]>();

				// Where is lazy, so each bool flag is read just before the array it announces. For
				// example, flags true, false, false, true give this security Trade and
				// SecurityChange entries, and the other two types are left out of its dictionary.
				foreach (var type in _supportedTypes.Where(type => parts.Read<bool>()))
				{
					packed.Add(type, parts.Read<byte[]>());
				}

				dict.Add(security, packed);
			}

			return dict;
		}

		/// <summary>
		/// Release resources.
		/// </summary>
		protected override void DisposeManaged()
		{
			// Checking IsValueCreated first keeps disposal from reading Value, which would build
			// the factory and log in only to close it.
			if (_factory.IsValueCreated)
				((IDisposable)_factory.Value).Dispose();

			base.DisposeManaged();
		}
	}
}
