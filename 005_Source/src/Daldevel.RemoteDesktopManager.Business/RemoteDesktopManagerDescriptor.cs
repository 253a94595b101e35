namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The descriptor of Remote Desktop Manager itself (the host gives it when the running client is that application).
    /// </summary>
    public class RemoteDesktopManagerDescriptor : ApplicationDescriptor
    {
    }
}
