namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The conditions an action of an entry runs under.
    /// </summary>
    public class ActionsConditionalOptions
    {
    }
}
