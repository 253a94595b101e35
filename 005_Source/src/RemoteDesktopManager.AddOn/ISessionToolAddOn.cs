namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// An add-on that adds a session tool.
    /// </summary>
    public interface ISessionToolAddOn : IAddOn
    {
    }
}
