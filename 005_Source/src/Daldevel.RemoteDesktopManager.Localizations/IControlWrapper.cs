namespace Daldevel.RemoteDesktopManager.Localizations
{
    /// <summary>
    /// A control of the user interface of the host, as the translation sees it: the control and its tag.
    /// </summary>
    public interface IControlWrapper
    {
        object Control { get; }

        string Tag { get; }
    }
}
