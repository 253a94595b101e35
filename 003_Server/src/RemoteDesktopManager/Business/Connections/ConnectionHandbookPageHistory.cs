namespace Daldevel.RemoteDesktopManager.Business.Connections
{
    public class ConnectionHandbookPageHistory
    {
    }
}
