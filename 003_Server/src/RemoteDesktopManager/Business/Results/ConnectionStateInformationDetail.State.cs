namespace Daldevel.RemoteDesktopManager.Business.Results
{
    /// <summary>
    /// The state the entry is in (checked out, locked for edition, ...).
    /// </summary>
    public partial class ConnectionStateInformationDetail
    {
        public ConnectionStateType State { get; set; }
    }
}
