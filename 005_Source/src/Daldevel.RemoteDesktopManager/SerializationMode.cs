namespace Daldevel.RemoteDesktopManager
{
    public enum SerializationMode
    {
        Database
    }
}
