// Stand-in for Unity 2's Microsoft.Practices.Unity container: instances registered by type.
namespace Microsoft.Practices.Unity
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// A container of instances keyed by the type they are registered as.
	/// </summary>
	public interface IUnityContainer
	{
		/// <summary>Registers an instance as the given type.</summary>
		IUnityContainer RegisterInstance(Type type, object instance);

		/// <summary>Tells whether an instance is registered as the given type.</summary>
		bool IsRegistered(Type type);
	}

	/// <summary>
	/// The container.
	/// </summary>
	public class UnityContainer : IUnityContainer
	{
		private readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

		/// <inheritdoc />
		public IUnityContainer RegisterInstance(Type type, object instance)
		{
			lock (_instances)
				_instances[type] = instance;

			return this;
		}

		/// <inheritdoc />
		public bool IsRegistered(Type type)
		{
			lock (_instances)
				return _instances.ContainsKey(type);
		}
	}

	/// <summary>
	/// Generic forms of the container's calls.
	/// </summary>
	public static class UnityContainerExtensions
	{
		/// <summary>Registers an instance as <typeparamref name="T"/>.</summary>
		public static IUnityContainer RegisterInstance<T>(this IUnityContainer container, T instance)
		{
			return container.RegisterInstance(typeof(T), instance);
		}

		/// <summary>Tells whether an instance is registered as <typeparamref name="T"/>.</summary>
		public static bool IsRegistered<T>(this IUnityContainer container)
		{
			return container.IsRegistered(typeof(T));
		}
	}
}
