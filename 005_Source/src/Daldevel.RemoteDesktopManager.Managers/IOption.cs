namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The options of the application (implemented by Option).
    /// </summary>
    public interface IOption
    {
    }
}
