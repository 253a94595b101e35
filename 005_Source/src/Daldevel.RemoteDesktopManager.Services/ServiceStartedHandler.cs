namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Handles the start of a service.
    /// </summary>
    public delegate void ServiceStartedHandler(ServiceStartedArgs e);
}
