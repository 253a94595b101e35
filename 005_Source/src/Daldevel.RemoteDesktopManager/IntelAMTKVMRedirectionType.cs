namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// How the KVM redirection of an Intel AMT host is reached.
    /// </summary>
    public enum IntelAMTKVMRedirectionType
    {
        Legacy = 0,
        VNC = 2
    }
}
