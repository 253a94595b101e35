using System.Diagnostics;
using Daldevel.RemoteDesktopManager.Managers;

namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// Base of the session add-ons that open an outside application or an embedded frame and keep credentials in
    /// their parameters.
    /// </summary>
    public abstract class BaseSessionAddOn4 : BaseSessionAddOn3
    {
        public virtual ConnectionLogCloseMode SupportLogCloseExternal
        {
            get { return default(ConnectionLogCloseMode); }
        }

        /// <summary>Starts the outside application of the session; null when it cannot be started.</summary>
        public virtual Process ConnectExternal(string parameters)
        {
            return null;
        }

        /// <summary>Creates the frame the session is shown in, in the application; null when it is not supported.</summary>
        public virtual IEmbeddedSessionUserControl CreateEmbeddedFrame(string parameters)
        {
            return null;
        }

        public virtual Process[] GetOpenedConnections()
        {
            return new Process[0];
        }

        public virtual string GetDomain(string parameters)
        {
            return string.Empty;
        }

        public virtual string SetDomain(string parameters, string domain)
        {
            return parameters;
        }

        public virtual string GetUserName(string parameters)
        {
            return string.Empty;
        }

        public virtual string SetUserName(string parameters, string userName)
        {
            return parameters;
        }

        public virtual string GetPassword(string parameters)
        {
            return string.Empty;
        }

        public virtual string SetPassword(string parameters, string password)
        {
            return parameters;
        }
    }
}
