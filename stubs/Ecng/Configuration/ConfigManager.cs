// Stand-in for the maker's Ecng.Configuration library: the process-wide container.
namespace Ecng.Configuration
{
	using System;
	using System.Collections.Generic;

	using Microsoft.Practices.Unity;

	/// <summary>
	/// The process-wide configuration.
	/// </summary>
	public static class ConfigManager
	{
		/// <summary>The process-wide container of services.</summary>
		public static IUnityContainer UnityContainer { get; } = new UnityContainer();

		/// <summary>Raised when a service is registered.</summary>
		public static event Action<Type, object> ServiceRegistered;

		private static readonly Dictionary<Type, object> _services = new();

		/// <summary>Registers the service and tells of it.</summary>
		public static void RegisterService<T>(T service)
		{
			lock (_services)
				_services[typeof(T)] = service;

			UnityContainer.RegisterInstance(service);
			ServiceRegistered?.Invoke(typeof(T), service);
		}

		/// <summary>The registered service of the type, or the default.</summary>
		public static T TryGetService<T>()
		{
			lock (_services)
				return _services.TryGetValue(typeof(T), out var service) ? (T)service : default;
		}
	}
}
