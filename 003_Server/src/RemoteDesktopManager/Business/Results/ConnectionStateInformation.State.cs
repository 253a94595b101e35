namespace Daldevel.RemoteDesktopManager.Business.Results
{
    /// <summary>
    /// The state the entry is in (checked out, locked for edition, ...).
    /// </summary>
    public partial class ConnectionStateInformation
    {
        public ConnectionStateType State { get; set; }
    }
}
