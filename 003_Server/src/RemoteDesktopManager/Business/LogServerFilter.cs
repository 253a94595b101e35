namespace Daldevel.RemoteDesktopManager.Business
{
    public class LogServerFilter
    {
    }
}
