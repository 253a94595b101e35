namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A user variable kept in the options.
    /// </summary>
    public class OptionVariable
    {
    }
}
