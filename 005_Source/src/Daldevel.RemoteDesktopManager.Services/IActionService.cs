using System;
using System.Windows.Forms;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Entry and data source actions of the host application (Kernel.ActionService); registered by the host.
    /// </summary>
    public interface IActionService
    {
        bool CanEdit(Connection connection);

        void OpenConnection(Connection connection);

        DialogResult EditConnection(Connection connection);

        void ViewPassword(Connection connection);

        void Reconnect(Connection connection);

        void CheckOut(Connection connection);

        void CheckIn(Connection connection);

        void CheckInAutomaticallyOnClose(Connection connection);

        void ExecuteMacroScript(Connection owner, Connection macroScript, ExecuteMacroScriptMode mode);

        void ExecuteTypingMacro(Connection typingMacro, ExecuteMacroScriptMode mode, Connection owner);

        void UnParentSubConnections(Connection[] connections);

        void RefreshConnections(bool reloadDataSource, bool keepSelection, bool refreshView, bool silent, RefreshConnectionsMode mode);

        void SelectDataSource(Guid dataSourceID);

        bool ChangeMasterKey();
    }
}
