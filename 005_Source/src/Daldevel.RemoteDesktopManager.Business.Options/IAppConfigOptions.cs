namespace Daldevel.RemoteDesktopManager.Business.Options
{
    /// <summary>
    /// The options that can be given by the application configuration (implemented by Option).
    /// </summary>
    public interface IAppConfigOptions
    {
    }
}
