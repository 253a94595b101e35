using System;
using System.Collections.Concurrent;

namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Holds the service instances registered at startup (ServiceInitializer, ServiceMediator, the host)
    /// and hands them to their callers by the type they were registered under.
    /// </summary>
    public static class ServiceContainer
    {
        private static readonly ConcurrentDictionary<Type, object> services = new ConcurrentDictionary<Type, object>();

        public static void Register(Type serviceType, object service)
        {
            services[serviceType] = service;
        }

        public static object Resolve(Type serviceType)
        {
            if (services.TryGetValue(serviceType, out var service))
            {
                return service;
            }

            throw new InvalidOperationException(string.Format("No service is registered for {0}.", serviceType.FullName));
        }

        public static T Resolve<T>()
        {
            return (T)Resolve(typeof(T));
        }
    }
}
