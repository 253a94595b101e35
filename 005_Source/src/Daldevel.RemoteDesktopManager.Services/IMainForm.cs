using System;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// The host's main window (IUIService.FrmMain): navigation filter and entry states.
    /// </summary>
    public interface IMainForm
    {
        string Filter { get; set; }

        void ApplyFilter();

        void SetControlStates();

        void UpdateDisconnectedConnection(Guid connectionID, string groupMain, string remoteAppName);
    }
}
