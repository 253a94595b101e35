namespace Daldevel.RemoteDesktopManager
{
    public enum LocalLogRecordType
    {
        LocalLogRecord = 2
    }
}
