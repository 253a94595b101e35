using Android.Content;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils.Android;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
    /// <summary>
    /// Opens an entry in the host's session screen: the prepared entry is handed to the application's session
    /// activity with an <see cref="Intent"/>. The session runs in the host, with no process of its own.
    /// </summary>
    public class HostConnector : IConnector
    {
        /// <summary>The host's activity that shows the sessions.</summary>
        public const string SessionActivity = "Daldevel.RemoteDesktopManager.SessionActivity";

        /// <summary>The extra that holds the entry (its XML).</summary>
        public const string ExtraConnection = "Connection";

        /// <summary>The extra that holds how the entry is opened.</summary>
        public const string ExtraMode = "OpenConnectionMode";

        public void ApplyOpenConnectionMode(Connection connection, OpenConnectionMode mode)
        {
            if (mode == OpenConnectionMode.Embedded || mode == OpenConnectionMode.External)
            {
                connection.OpenEmbedded = mode == OpenConnectionMode.Embedded;
            }
        }

        public ConnectionResult Connect(Connection connection, OpenConnectionMode mode, IForm undockedWindow)
        {
            StartActivity(SessionActivity, connection, mode.ToString());
            return new CustomConnectionResult(connection.ConnectionType, connection, mode);
        }

        /// <summary>Hands the entry to the host's activity.</summary>
        public static void StartActivity(string activity, Connection connection, string mode)
        {
            var context = ApplicationUtils.GetApplicationContext();
            context.StartActivity(new Intent().SetClassName(context, activity)
                .PutExtra(ExtraConnection, SerializationManager.SaveObjectToString(connection))
                .PutExtra(ExtraMode, mode));
        }
    }
}
