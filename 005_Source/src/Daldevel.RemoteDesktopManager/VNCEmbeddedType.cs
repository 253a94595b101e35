namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The engine of an embedded VNC session.
    /// </summary>
    public enum VNCEmbeddedType
    {
        Default = 0,
        Windows = 1
    }
}
