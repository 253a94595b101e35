using System;
using System.Reflection;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Host
{
    /// <summary>
    /// The host program: does the Android app's part and no more. It pushes its client, registers the host services
    /// (prompts on the console, answered with their default; its own data source selection and image conversions),
    /// starts the application, hands it its command line (or link), opens the current data source, prints it and its
    /// entries, opens what the command line named, and shuts down.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Start(null);
            if (Kernel.LockService.IsLocked)
            {
                Application.Shutdown();
                return 1;
            }

            // The default data source is current, unless the command line selects another one.
            DataSourceManager.SelectDataSource(DataSourceManager.GetDefaultDataSource().ID);
            var result = Kernel.ApplicationService.InitializePhaseOne(args);
            if (result != null)
            {
                Application.Shutdown();
                return result.Value;
            }

            ConnectionManager.LoadConnections(ConnectionManager.DataSource);

            Console.WriteLine("Data source: {0} ({1})", ConnectionManager.DataSource.Name, ConnectionManager.DataSource.DataSourceType);
            foreach (var connection in ConnectionManager.Connections)
            {
                Console.WriteLine("  {0} [{1}] {2}", connection.Name, connection.ConnectionType, connection.Group);
            }

            Kernel.ApplicationService.InitializePhaseTwo(args);
            Application.Shutdown();
            return 0;
        }

        /// <summary>
        /// Starts the application as the Android app does; <paramref name="answer"/> answers the host's prompts.
        /// </summary>
        public static void Start(Func<MethodInfo, object[], object> answer)
        {
            Application.PushClient(new HostClient());
            foreach (var serviceType in new[] { typeof(IUIService), typeof(IEmbeddedViewService), typeof(IIPCServerService) })
            {
                ServiceContainer.Register(serviceType, HostPrompt.Create(serviceType, answer));
            }

            // Selecting a data source is the host's own action (as the Android app's); the other actions are prompts.
            ServiceContainer.Register(typeof(IActionService), HostPrompt.Create(typeof(IActionService), (method, args) =>
                method.Name == nameof(IActionService.SelectDataSource) ? SelectDataSource((Guid)args[0]) : (answer ?? HostPrompt.DefaultAnswer)(method, args)));
            ServiceContainer.Register(typeof(IImageUtilsService), new HostImageUtils());
            ServiceContainer.Register(typeof(IBitmapWrapperFactory), new HostBitmapFactory());
            ServicesManager.RegisterLucidService((ServicesManager.ILucidService)HostPrompt.Create(typeof(ServicesManager.ILucidService), answer));

            Application.Initialise();
            Application.Run();
        }

        /// <summary>
        /// The host's part of selecting a data source: it becomes the current one and its entries are loaded.
        /// </summary>
        private static object SelectDataSource(Guid dataSourceID)
        {
            if (DataSourceManager.SelectDataSource(dataSourceID))
            {
                ConnectionManager.LoadConnections(ConnectionManager.DataSource);
            }

            return null;
        }
    }
}
