namespace Daldevel.RemoteDesktopManager
{
    public enum ProtocolHandlerAction
    {
        Unknow,
        None,
        Open,
        OpenDefault,
        OpenConnection,
        Edit,
        EditConnection,
        ViewPassword,
        File
    }
}
