namespace Daldevel.RemoteDesktopManager.Business.Connectors.Results
{
    /// <summary>
    /// A window of the application that a connector shows an entry in.
    /// </summary>
    public interface IForm
    {
    }
}
