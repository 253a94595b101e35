/*
 * Adapts the static SessionToolTypeManager to ISessionToolTypeService so that callers reach
 * session tool descriptors through an instance. Every member forwards its arguments and returns
 * the manager's result unchanged, and the class keeps no state of its own.
 */
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class SessionToolConnectionTypeService : ISessionToolTypeService
    {
        public string ServiceName => "SessionTool Service";

        /// <summary>
        /// Both explicit interface implementations return the same manager array: this one typed as
        /// session tool descriptors, the next one as the general IConnectionTypeDescriptor array.
        /// </summary>
        SessionToolConnectionTypeDescriptor[] IBaseConnectionTypeService<SessionToolConnectionType, SessionToolConnectionTypeDescriptor>.Descriptors => SessionToolTypeManager.Descriptors;

        IConnectionTypeDescriptor[] IBaseConnectionTypeService.Descriptors => SessionToolTypeManager.Descriptors;

        public SessionToolConnectionTypeDescriptor Find(SessionToolConnectionType sessionToolType, string toolSubType)
        {
            return SessionToolTypeManager.Find(sessionToolType, toolSubType);
        }

        public MacroScriptToolVisibility GetDefaultVisibility(Connection sessionToolConnection)
        {
            return SessionToolTypeManager.GetDefaultVisibility(sessionToolConnection);
        }

        public QuickScriptMessage GetQuickScriptMessage(Connection connection)
        {
            return SessionToolTypeManager.GetQuickScriptMessage(connection);
        }

        public string GetTypeID(SessionToolConnectionType connectionType, string connectionSubType)
        {
            return SessionToolTypeManager.GetTypeID(connectionType, connectionSubType);
        }
    }
}
