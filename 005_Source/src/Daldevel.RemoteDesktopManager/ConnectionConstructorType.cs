namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// How the entries are built from their stored form.
    /// </summary>
    public enum ConnectionConstructorType
    {
        CoreXmlSerializer = 0
    }
}
