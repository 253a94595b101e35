namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What the user answered in the two-factor code dialog.
    /// </summary>
    public interface IRDMS2FLoginResult
    {
        bool Canceled { get; }

        bool GoOffline { get; }

        string ValidationCode { get; }
    }
}
