using System;
using System.Reflection;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Host
{
    /// <summary>
    /// The host program: does the Android app's part and no more. It pushes its client, registers the host services
    /// (prompts on the console, answered with their default), starts the application, hands it its command line (or
    /// link), opens the current data source, prints it and its entries, opens what the command line named, and shuts down.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Start(null);
            var result = Kernel.LockService.IsLocked ? 1 : Kernel.ApplicationService.InitializePhaseOne(args);
            if (result != null)
            {
                Application.Shutdown();
                return result.Value;
            }

            var dataSource = DataSourceManager.GetDefaultDataSource();
            DataSourceManager.SelectDataSource(dataSource.ID);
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
            foreach (var serviceType in new[] { typeof(IUIService), typeof(IActionService), typeof(IEmbeddedViewService), typeof(IIPCServerService), typeof(IImageUtilsService) })
            {
                ServiceContainer.Register(serviceType, HostPrompt.Create(serviceType, answer));
            }

            ServiceContainer.Register(typeof(IBitmapWrapperFactory), new HostBitmapFactory());
            ServicesManager.RegisterLucidService((ServicesManager.ILucidService)HostPrompt.Create(typeof(ServicesManager.ILucidService), answer));

            Application.Initialise();
            Application.Run();
        }
    }
}
