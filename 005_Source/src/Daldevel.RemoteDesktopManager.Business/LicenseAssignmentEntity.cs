namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A user a license is assigned to, as the server exchanges it.
    /// </summary>
    public class LicenseAssignmentEntity
    {
    }
}
